/*
 * Looks up a pair of move limits for a game title, difficulty and level, and returns a new
 * two-element int array on each call. The lookup is a set of nested switches: title first, then
 * difficulty, then an exact level number, a level-number band, or nothing for games whose limits
 * depend on difficulty alone. Any combination that matches no entry breaks out of every switch and
 * reaches the final return of {5, 10}. In most entries the second value is twice the first.
 */
using UnityEngine;

/// <summary>
/// Static holder with no state, so calls need no setup and can come in any order.
/// </summary>
public static class GameLimitsJr  {
    /// <summary>
    /// Array 1, Array 2
    /// Array 1: number correct moves
    /// Array 2: error number moves
    /// The first number in the array (1st array = 4th(3rd) level -> 7 correct moves 14 incorrect moves is GOOD!
    /// </summary>
    /// <returns>The limits for level.</returns>
    /// <param name="gameTitle">Game title.</param>
    /// <param name="difficulty">Difficulty.</param>
    /// <param name="level">Level.</param>
    public static int[] getLimitsForLevel(GameBaseMenuJr.GameTitles gameTitle, 
		GameBaseMenuJr.Difficulty difficulty, 
		GameBaseMenuJr.Level level) 
	{
        // Each inner break leaves only its own switch, and the enclosing breaks then carry control
        // out to the shared fallback at the end. An unmatched level, difficulty or title therefore
        // never throws and always yields {5, 10}.
        switch(gameTitle)
        {
            // CodeSlicer has no table of its own. The break skips straight to the fallback, so
            // every difficulty and level of it gets {5, 10}.
            case GameBaseMenuJr.GameTitles.CodeSlicer:
                break;
            // BlockPairs keys on exact level numbers 1 to 11 for each of the three difficulties.
            // Level 0, a negative level or level 12 and above hit the inner default and fall
            // through to {5, 10}, which is lower than Easy level 2.
            case GameBaseMenuJr.GameTitles.BlockPairs:
                switch(difficulty)
                {
                    case GameBaseMenuJr.Difficulty.Easy:
                        // Easy climbs in steps that repeat over neighbouring levels: 5/10 for
                        // level 1, 8/16 for levels 2 to 4, 12/24 for level 5, 16/32 for 6 to 8 and
                        // 20/40 for 9 to 11.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{5, 10};
                            case 2:
                                 return new int[]{8, 16};
                            case 3:
                                return new int[]{8, 16};
                            case 4:
                                return new int[]{8, 16};
                            case 5:
                                return new int[]{12, 24};
                            case 6:
                                return new int[]{16, 32};
                            case 7:
                                return new int[]{16,32};
                            case 8:
                                return new int[]{16,32};
                            case 9:
                                return new int[]{20,40};
                            case 10:
                                return new int[]{20,40};
                            case 11:
                                return new int[]{20,40};
                            default:
                                break;
                        }
                        // This break leaves the difficulty switch and the break after it leaves
                        // the title switch, so a missed Easy level ends at the fallback and never
                        // reaches the Medium table.
                        break;
                    case GameBaseMenuJr.Difficulty.Medium:
                        // Example: Medium level 10 returns {45, 90}, while Medium level 12 has no
                        // case and returns {5, 10}.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{20, 40};
                            case 2:
                                return new int[]{25, 50};
                            case 3:
                                return new int[]{30, 60};
					case 4:
						return new int[]{30, 60};
					case 5:
						return new int[]{30, 60};
                            case 6:
                                return new int[]{35, 70};
                            case 7:
                                return new int[]{35, 70};
                            case 8:
                                return new int[]{35, 70};
                            case 9:
                                return new int[]{40, 80};
                            case 10:
                                return new int[]{45, 90};
                            case 11:
                                return new int[]{45, 90};
                            default:
                                break;
                        }
                        break;
                    case GameBaseMenuJr.Difficulty.Hard:
                        // Hard starts at 52/104 and reaches 105/210 at levels 10 and 11. Every
                        // Hard entry here is above the highest Medium pair of 45/90.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{52, 104};
                            case 2:
                                return new int[]{60, 120};
                            case 3:
                                return new int[]{60, 120};
                            case 4:
                                return new int[]{60, 120};
                            case 5:
                                return new int[]{70, 140};
                            case 6:
                                return new int[]{70, 140};
                            case 7:
                                return new int[]{80, 160};
                            case 8:
                                return new int[]{80, 160};
                            case 9:
                                return new int[]{90, 180};
                            case 10:
                                return new int[]{105, 210};
                            case 11:
                                return new int[]{105, 210};
                            default:
                                break;
                        }
                        break;
                }
                break;
            // CellLock, like CodeSlicer, has no entries and always receives the {5, 10} fallback.
            case GameBaseMenuJr.GameTitles.CellLock:
                break;
            case GameBaseMenuJr.GameTitles.RalraNexJr:
                // RalraNexJr uses level-number bands rather than per-level entries, so it has no
                // upper limit on level numbers. Each band gives the same pair to every level
                // inside it.
                switch(difficulty)
                {
                    case GameBaseMenuJr.Difficulty.Easy:
                        // Example: Easy level 59 gets {7, 14} and level 60 gets {9, 18}. Level 0
                        // or a negative number also falls in the lower band, since only the < test
                        // is made.
                        if (level.numberOfLevel < 60) {
                            return new int[] { 7, 14 };
                        } else {
                            return new int[] { 9, 18 };
                        }
                    case GameBaseMenuJr.Difficulty.Medium:
                        // Medium splits at 25 and Hard at 26, so level 25 gives {28, 56} on Medium
                        // but still the lower {40, 80} on Hard.
                        if (level.numberOfLevel < 25) {
                            return new int[]{16,32};
                        }
                        return new int[]{28,56};
                    case GameBaseMenuJr.Difficulty.Hard:
                        if (level.numberOfLevel < 26) {
                            return new int[]{40,80};
                        }
                        return new int[]{60,120};
                        // A difficulty value outside Easy, Medium and Hard lands here and goes on
                        // to the fallback. The three named cases all return directly.
                        default: break;
                }
                break;
            // PuzzleSliderJr tables cover levels 1 to 10 only. Level 11 or above gets {5, 10} from
            // the fallback, whatever the difficulty.
            case GameBaseMenuJr.GameTitles.PuzzleSliderJr:
                switch(difficulty)
                {
                    case GameBaseMenuJr.Difficulty.Easy:
                        // Easy rises slowly, by one to two correct moves per level, from 7 at
                        // levels 1 and 2 up to 18 at level 10.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{7, 14};
                            case 2:
                                return new int[]{7, 14};
                            case 3:
                                return new int[]{9,18};
                            case 4:
                                return new int[]{9,18};
                            case 5:
                                return new int[]{11,22};
                            case 6:
                                return new int[]{12,24};
                            case 7:
                                return new int[]{14,28};
                            case 8:
                                return new int[]{15,30};
                            case 9:
                                return new int[]{17,34};
                            case 10:
                                return new int[]{18,36};
                            default:
                                break;
                        }
                // Despite its indentation, this break ends the Easy case and exits the difficulty
                // switch.
                break;
                    case GameBaseMenuJr.Difficulty.Medium:
                        // Medium goes from 20 at level 1 to 55 at level 10, and the gaps widen in
                        // later levels: +2 from level 1 to 2, but +7 from level 9 to 10.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{20,40};
                            case 2:
                                return new int[]{22,44};
                            case 3:
                                return new int[]{25,50};
                            case 4:
                                return new int[]{28,56};
                            case 5:
                                return new int[]{30,60};
                            case 6:
                                return new int[]{33,68};
                            case 7:
                                return new int[]{37,74};
                            case 8:
                                return new int[]{42,84};
                            case 9:
                                return new int[]{48,96};
                            case 10:
                                return new int[]{55,110};
                            default:
                                break;
                        }
                        break;
                    case GameBaseMenuJr.Difficulty.Hard:
                        // Hard goes from 50/100 at level 1 to 120/240 at level 10. For example,
                        // Hard level 7 returns {90, 180}.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{50,100};
                            case 2:
                                return new int[]{55,110};
                            case 3:
                                return new int[]{60,120};
                            case 4:
                                return new int[]{68,136};
                            case 5:
                                return new int[]{75,150};
                            case 6:
                                return new int[]{83,166};
                            case 7:
                                return new int[]{90,180};
                            case 8:
                                return new int[]{100,200};
                            case 9:
                                return new int[]{110,220};
                            case 10:
                                return new int[]{120,240};
                            default:
                                break;
                        }
                        break;
                }
                break;
            // Sudoku ignores the level entirely and only the difficulty chooses the pair, so
            // level.numberOfLevel is never read for it.
            case GameBaseMenuJr.GameTitles.Sudoku:
                switch(difficulty)
                {
                    case GameBaseMenuJr.Difficulty.Easy:
                        // Sudoku limits are far larger than any other game's, from 300/600 to
                        // 900/1800. Each step up in difficulty adds 300 to the first value.
                        return new int[]{300,600};
                    case GameBaseMenuJr.Difficulty.Medium:
                        return new int[]{600,1200};
                    case GameBaseMenuJr.Difficulty.Hard:
                        return new int[]{900,1800};
                        default: break;
                }
                break;
            // BrainBlocks has the longest tables: levels 1 to 30 on Easy and Medium and 1 to 32 on
            // Hard. Its small pairs do not follow the doubling pattern: 1/5, 2/7, 3/8 and 4/9 add
            // five to the first value, while pairs from 5/10 upward are doubled.
            case GameBaseMenuJr.GameTitles.BrainBlocks:
                switch(difficulty)
                {
                    case GameBaseMenuJr.Difficulty.Easy:
                        // Easy rises from 1/5 to 5/10 over levels 1 to 23. It then starts again at
                        // 1/5 at level 24 and climbs back to 5/10 by level 29, so the limit does
                        // not grow steadily with the level number.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{1,5};
                            case 2:
                                return new int[]{1,5};
                            case 3:
                                return new int[]{1,5};
                            case 4:
                                return new int[]{2,7};
                            case 5:
                                return new int[]{2,7};
                            case 6:
                                return new int[]{3,8};
                            case 7:
                                return new int[]{3,8};
                            case 8:
                                return new int[]{3,8};
                            case 9:
                                return new int[]{4,9};
                            case 10:
                                return new int[]{4,9};
                            case 11:
                                return new int[]{4,9};
                            case 12:
                                return new int[]{4,9};
                            case 13:
                                return new int[]{4,9};
                            case 14:
                                return new int[]{4,9};
                            case 15:
                                return new int[]{4,9};
                            case 16:
                                return new int[]{4,9};
                            case 17:
                                return new int[]{5,10};
                            case 18:
                                return new int[]{5,10};
                            case 19:
                                return new int[]{5,10};
                            case 20:
                                return new int[]{5,10};
                            case 21:
                                return new int[]{5,10};
                            case 22:
                                return new int[]{5,10};
                            case 23:
                                return new int[]{5,10};
                            case 24:
                                return new int[]{1,5};
                            case 25:
                                return new int[]{2,7};
                            case 26:
                                return new int[]{2,7};
                            case 27:
                                return new int[]{3,8};
                            case 28:
                                return new int[]{4,9};
                            case 29:
                                return new int[]{5,10};
                            case 30:
                                return new int[]{5,10};
                            default:
                                break;
                        }
                        break;
                    case GameBaseMenuJr.Difficulty.Medium:
                        // Medium peaks at 7/14 at level 17, restarts at 2/7 on level 18, and
                        // climbs to its highest pair, 15/30, at level 30.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                return new int[]{2,7};
                            case 2:
                                return new int[]{2,7};
                            case 3:
                                return new int[]{2,7};
                            case 4:
                                return new int[]{3,8};
                            case 5:
                                return new int[]{4,9};
                            case 6:
                                return new int[]{4,9};
                            case 7:
                                return new int[]{5,10};
                            case 8:
                                return new int[]{5,10};
                            case 9:
                                return new int[]{5,10};
                            case 10:
                                return new int[]{5,10};
                            case 11:
                                return new int[]{5,10};
                            case 12:
                                return new int[]{5,10};
                            case 13:
                                return new int[]{6, 12};
                            case 14:
                                return new int[]{6, 12};
                            case 15:
                                return new int[]{6,12};
                            case 16:
                                return new int[]{6,12};
                            case 17:
                                return new int[]{7,14};
                            case 18:
                                return new int[]{2,7};
                            case 19:
                                return new int[]{3,8};
                            case 20:
                                return new int[]{4,9};
                            case 21:
                                return new int[]{4,9};
                            case 22:
                                return new int[]{5,10};
                            case 23:
                                return new int[]{3,8};
                            case 24:
                                return new int[]{4,9};
                            case 25:
                                return new int[]{5,10};
                            case 26:
                                return new int[]{6,12};
                            case 27:
                                return new int[]{7,14};
                            case 28:
                                return new int[]{10,20};
                            case 29:
                                return new int[]{10,20};
                            case 30:
                                return new int[]{15,30};
                            default:
                                break;
                        }
                        break;
                    case GameBaseMenuJr.Difficulty.Hard:
                        // Hard is the only table with entries 31 and 32. For example, Hard level
                        // 32 returns {20, 40}, while Medium level 32 has no case and returns {5,
                        // 10}.
                        switch(level.numberOfLevel)
                        {
                            case 1:
                                // Hard begins at 2/7, one step above Easy level 1. It dips back to
                                // 5/10 at level 10 and to 6/12 at level 14 before rising to 9/18
                                // at level 17.
                                return new int[]{2,7};
                            case 2:
                                return new int[]{3,8};
                            case 3:
                                return new int[]{3,8};
                            case 4:
                                return new int[]{4,9};
                            case 5:
                                return new int[]{4,9};
                            case 6:
                                return new int[]{5,10};
                            case 7:
                                return new int[]{5,10};
                            case 8:
                                return new int[]{6, 12};
                            case 9:
                                return new int[]{6, 12};
                            case 10:
                                return new int[]{5,10};
                            case 11:
                                return new int[]{6,12};
                            case 12:
                                return new int[]{6,12};
                            case 13:
                                return new int[]{7,14};
                            case 14:
                                return new int[]{6,12};
                            case 15:
                                return new int[]{7,14};
                            case 16:
                                return new int[]{8,16};
                            case 17:
                                return new int[]{9,18};
                            case 18:
                                return new int[]{2,7};
                            case 19:
                                return new int[]{3,8};
                            case 20:
                                return new int[]{3,8};
                            case 21:
                                return new int[]{4,9};
                            case 22:
                                return new int[]{5,10};
                            case 23:
                                return new int[]{6,12};
                            case 24:
                                return new int[]{4,9};
                            case 25:
                                return new int[]{5,10};
                            case 26:
                                return new int[]{6,12};
                            case 27:
                                return new int[]{7,14};
                            case 28:
                                return new int[]{9,18};
                            case 29:
                                return new int[]{12,24};
                            case 30:
                                return new int[]{15,30};
                            case 31:
                                return new int[]{18,36};
                            case 32:
                                return new int[]{20,40};
                            default:
                                break;
                        }
                        break;
                }
                break;
        }
        // Fallback for every unmatched path: titles without tables, level numbers outside a table,
        // and difficulty values outside the three named ones. A new array is built each time, so a
        // caller that changes the returned values affects no later result.
        return new int[]{5, 10};
    }
}
