/*
 * Returns a pair of limits for a game title, difficulty and level from hard-coded tables. Nested
 * switches select by title, then by difficulty, then mostly by level.numberOfLevel. RalraNex
 * splits each difficulty at a single level threshold, and Sudoku ignores the level. Any
 * combination not matched breaks out of the switches to the fallback pair {5,10} at the end. A new
 * array is built on each call, so callers can change the result freely.
 */
using UnityEngine;

public static class GameLimits{
	public static int[] getLimitsForLevel(GameBaseMenu.GameTitles gameTitle, 
	                                      GameBaseMenu.Difficulty difficulty, 
	                                      GameBaseMenu.Level level){
		switch(gameTitle){
		case GameBaseMenu.GameTitles.BlockPairs:
			switch(difficulty){
			case GameBaseMenu.Difficulty.Easy:
				// BlockPairs lists levels 1 to 11 for every difficulty; for example, Easy level 12
				// hits default and gets the fallback {5,10}.
				switch(level.numberOfLevel){
				case 1: return new int[] {5,10};
				case 2: case 3: case 4: return new int[] {8,16};
				case 5: return new int[] {12,24};
				case 6: case 7: case 8: return new int[] {16,32};
				case 9: case 10: case 11: return new int[] {20,40};
				default: break;
				}
				break;
			case GameBaseMenu.Difficulty.Medium:
				switch(level.numberOfLevel){
				case 1: return new int[] {20, 40};
				case 2: return new int[] {25,50};
				case 3: case 4: case 5: return new int[] {30, 60};
				case 6: case 7: case 8: return new int[] {35, 70};
				case 9: return  new int[] {40, 80};
				case 10: case 11: return new int[] {45, 90};
				default: break;
				}
				break;
			case GameBaseMenu.Difficulty.Hard:
				switch(level.numberOfLevel){
				case 1: return new int[] {52, 104};
				case 2: case 3: case 4: return new int[] {60, 120};
				case 5: case 6: return new int[] {70, 140};
				case 7: case 8: return new int[] {80, 160};
				case 9: return new int[] {90, 180};
				case 10: case 11: return new int[] {105, 210};
				default: break;
				}
				break;			
			}
			break;
		// RalraNex has no upper level bound: every level gets one of two pairs. Easy level 59
		// gives {7,14} and level 60 gives {9,18}; Medium splits at 25 and Hard at 26.
		case GameBaseMenu.GameTitles.RalraNex:
				switch(difficulty){
				case GameBaseMenu.Difficulty.Easy:
					// RalraNex uses just two bands, split at a level threshold instead of
					// listing each level.
					if(level.numberOfLevel < 60){
						return new int[] {7,14};
					}
					else 
					{
						return new int[] {9,18};
					}
				case GameBaseMenu.Difficulty.Medium:
					if(level.numberOfLevel < 25){
						return new int[] {16,32};
					}
					else 
					{
						return new int[] {28,56};
					}
				case GameBaseMenu.Difficulty.Hard:
					if(level.numberOfLevel < 26){
						return new int[] {40, 80};
					}
					else
					{
						return new int[] {60, 120};
					}
				}
				break;
			// BrainBlocks bands are not in level order: Easy level 24 shares {1,5} with levels 1
			// to 3. Easy and Medium cover levels 1 to 30 and Hard covers 1 to 32; any other level
			// falls back.
			case GameBaseMenu.GameTitles.BrainBlocks:
				switch(difficulty){
				case GameBaseMenu.Difficulty.Easy:
					switch(level.numberOfLevel){
					case 1: case 2: case 3: case 24: return new int[] {1, 5};
					case 4: case 5: case 25: case 26: return new int[] {2, 7};
					case 6: case 7: case 8: case 27: return new int[] {3, 8};
					case 9: case 10: case 11: case 12: case 13: case 14: case 15: case 16: case 28: return new int[] {4, 9};
					case 17: case 18: case 19: case 20: case 21: case 22: case 23: case 29: case 30: return new int[] {5,10};
					default:
						break;
					}
					break;
				case GameBaseMenu.Difficulty.Medium:
					switch(level.numberOfLevel){
					case 1: case 2: case 3: case 18:
						return new int[] {2,7};
					case 4: case 19: case 23:
						return new int[] {3,8};
					case 5: case 6: case 20: case 21: case 24:
						return new int[] {4,9};
					case 7: case 8: case 9: case 10: case 11: case 12: case 22: case 25:
						return new int[] {5,10};
					case 13: case 14: case 15: case 16: case 26:
						return new int[] {6,12};
					case 17: case 27:
						return new int[] {7,14};
					case 28: case 29:
						return new int[] {10, 20};
					case 30:
						return new int[] {15, 30};
					default:
						break;
					}
					break;
				case GameBaseMenu.Difficulty.Hard:
					switch(level.numberOfLevel){
					case 1: case 18:
						return new int[] {2,7};
					case 2: case 3: case 19: case 20:
						return new int[] {3,8};
					case 4: case 5: case 21: case 24:
						return new int[] {4,9};
					case 6: case 7: case 10: case 22: case 25:
						return new int[] {5,10};
					case 8: case 9: case 11: case 12: case 14: case 23: case 26:
						return new int[] {6,12};
					case 13: case 15: case 27:
						return new int[] {7,14};
					case 16:
						return new int[] {8,16};
					case 17: case 28:
						return new int[] {9,18};
					case 29:
						return new int[] {12,24};
					case 30:
						return new int[] {15,30};
					case 31:
						return new int[] {18,36};
					case 32:
						return new int[] {20,40};
					default:
						break;
					}
					break;
				}
			break;
		// Sudoku's limits depend only on difficulty, so every level of a difficulty gets the same
		// pair.
		case GameBaseMenu.GameTitles.Sudoku:
			switch(difficulty){
			case GameBaseMenu.Difficulty.Easy:
				return new int[] {300, 600};
			case GameBaseMenu.Difficulty.Medium:
				return new int[] {600, 1200};
			case GameBaseMenu.Difficulty.Hard:
				return new int[] {900, 1800};
			}
			break;
		// PuzzleSlider has one pair per level from 1 to 10 for each difficulty; level 11 falls
		// back to {5,10}.
		case GameBaseMenu.GameTitles.PuzzleSlider:
				switch(difficulty){
				case GameBaseMenu.Difficulty.Easy:
					switch(level.numberOfLevel){
					case 1: case 2: return new int[] {7,14};
					case 3: case 4: return new int[] {9,18};
					case 5: return new int[] {11,22};
					case 6: return new int[] {12,24};
					case 7: return new int[] {14,28};
					case 8: return new int[] {15,30};
					case 9: return new int[] {17,34};
					case 10: return new int[] {18,36};
					default:break;
					}
					break;
				case GameBaseMenu.Difficulty.Medium:
					switch(level.numberOfLevel){
					case 1: return new int[] {20,40};
					case 2: return new int[] {22,44};
					case 3: return new int[] {25,50};
					case 4: return new int[] {28,56};
					case 5: return new int[] {30,60};
					case 6: return new int[] {33,68};
					case 7: return new int[] {37,74};
					case 8: return new int[] {42,84};
					case 9: return new int[] {48,96};
					case 10: return new int[] {55,110};
					default:break;
					}
					break;
				case GameBaseMenu.Difficulty.Hard:
					switch(level.numberOfLevel){
					case 1: return new int[] {50,100};
					case 2: return new int[] {55,110};
					case 3: return new int[] {60,120};
					case 4: return new int[] {68,136};
					case 5: return new int[] {75,150};
					case 6: return new int[] {83,166};
					case 7: return new int[] {90,180};
					case 8: return new int[] {100,200};
					case 9: return new int[] {110,220};
					case 10: return new int[] {120,240};
					default:break;
					}
					break;
				}
				break;
		default:
			break;
		}
		// Fallback for unlisted titles and levels outside a table; it is the same pair as
		// BlockPairs Easy level 1 and BrainBlocks Easy levels 17 to 23, so the result alone cannot
		// tell a listed level from a fallback.
		return new int[] {5,10};
	}
}
