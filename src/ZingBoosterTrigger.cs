/*
 * Turns a clicked object into a day's booster. The object's x position gives a day number, (int)(x
 * / 6) - 1, so x = 30 means day 4. A click on today's object, when today's booster is not yet
 * done, sets the PlayerController walking and picks a booster from day % 10; any other click sets
 * notToday instead. DoGUI then shows either a result popup once the player stops, or, after
 * arrival, a ready popup. Confirming that popup launches the booster, and cancelling it sends the
 * player back to the centre. Past results in MCP.boosterData are matched with days paired odd with
 * the next even.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZingBoosterTrigger : MenuScreen
{
    /// <summary>
    /// Set by a click; cleared when a popup is closed or the player is already moving. DoGUI does
    /// nothing while it is false.
    /// </summary>
    public bool triggered;
    public PlayerController playerControl;
    /// <summary>
    /// True when the click was not a playable booster for today, so DoGUI shows the result popup
    /// instead of the start popup.
    /// </summary>
    bool notToday = false;

    /// <summary>
    /// currentBooster is the key passed to StartBooster and currentBoosterName the title shown in
    /// popups; SelectBooster sets both together.
    /// </summary>
    string currentBooster, currentBoosterName;

    static Dictionary<string, int> rw;

    // Use this for initialization
    void Start()
    {
        // The controller is taken by tag when present; Update retries on the two main-screen
        // scenes while it is missing.
        if (GameObject.FindWithTag("PlayerController") != null)
        {
            playerControl = GameObject.FindWithTag("PlayerController").GetComponent<PlayerController>();
        }
        
    }

    void Update()
    {

        if (playerControl == null)
        {
            if (Application.loadedLevelName == "Main_Screen" ||
                Application.loadedLevelName == "Main_Screen_Blank")
            {
                playerControl = GameObject.FindWithTag("PlayerController").GetComponent<PlayerController>();
            }
        }
    }

    /// <summary>
    /// Maps a day digit to a booster key and sets the display name as a side effect. Days pair up,
    /// so 5 and 6 both give StroopFiring, and 0 and 9 give WetNeighbor. An unmatched value returns
    /// an empty string and leaves the name unchanged.
    /// </summary>
    string SelectBooster(int day)
    {
        switch (day)
        {
            case 1: case 2: currentBoosterName = "Dance Fever"; return "DanceFever";
            case 3: case 4: currentBoosterName = "Cheeky Totems"; return "CheekyTotems";
            case 5: case 6: currentBoosterName = "Paint Splat"; return "StroopFiring";
            case 7: case 8: currentBoosterName = "Correct Catch"; return "CorrectCatch";
            case 0: case 9: currentBoosterName = "Water Fight"; return "WetNeighbor";
            case 11: case 12: break;
            case 13: case 14: break;
            case 15: case 16: break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Translates a booster key into the menu name passed to LoadMenu; a key with no case only
    /// produces the log line.
    /// </summary>
    void StartBooster(string booster)
    {
        Debug.Log("Starting Booster: " + booster);
        switch (booster)
        {
            case "DanceFever":
                LoadMenu("DanceFever");
                break;
            case "CheekyTotems":
                LoadMenu("CheekyTotemsDrop");
                break;
            case "WetNeighbor":
                LoadMenu("Wet Neighbour");
                break;
            case "TreasureHunter":
                LoadMenu("Treasure Hunter");
                break;
            case "StroopFiring":
                LoadMenu("Stroop Firing");
                break;
            case "MessyShop":
                LoadMenu("MessyShop");
                break;
            case "TravelTalk":
                LoadMenu("TravelTalk");
                break;
            case "CorrectCatch":
                LoadMenu("CorrectCatch");
                break;
        }
    }

    /// <summary>
    /// Finds the first zingDay entry equal to the day or to its pair partner: the day before for an
    /// even day, the day after for an odd one. Day 4 accepts "3" or "4", and day 5 accepts "5" or
    /// "6". gameScore is read at the same index, so the two lists are used as parallel. Returns -1
    /// when nothing matches or the score is null; otherwise returns the parsed score.
    /// </summary>
    int GetBoosterScore(int day)
    {
        int index = -1;



        for (int i = 0; i < MCP.boosterData.zingDay.Count; i++)
        {
            if (MCP.boosterData.zingDay[i] == day.ToString())
            {
                index = i;
                break;
            }

            if (day % 2 == 0)
            {
                if (MCP.boosterData.zingDay[i] == (day - 1).ToString())
                {
                    index = i;
                    break;
                }
            }
            else
            {
                if (MCP.boosterData.zingDay[i] == (day + 1).ToString())
                {
                    index = i;
                    break;
                }
            }
        }

        if (index == -1)
        {
            return -1;
        }

        if (MCP.boosterData.gameScore[index] == null)
        {
            return -1;
        }

        return int.Parse(MCP.boosterData.gameScore[index]);
    }

    /// <summary>
    /// Does nothing until triggered; if the controller is gone, it drops the trigger instead.
    /// </summary>
    public override void DoGUI()
    {
        if (triggered)
        {
            if (playerControl == null)
            {
                triggered = false;
                return;
            }

            if (notToday)
            {
                // The result popup waits until the player has stopped moving.
                if (!playerControl.isMoving)
                {
                    int score = 0;

                    string oldBoostersLabel = "Previous Booster";

                    // Same day formula as OnMouseDown.
                    int boosterDay = (int)(transform.position.x / 6) - 1;

                    // For the current day's object, an even day means its pair began yesterday, so
                    // day 4 reads "Yesterday's Booster" and day 3 reads "Today's Booster". The odd
                    // day just before an even current day also reads "Yesterday's"; anything else
                    // keeps "Previous Booster".
                    if (boosterDay == MCP.userInfo.currentZingDay)
                    {

                        if (MCP.userInfo.currentZingDay % 2 == 0)
                        {
                            oldBoostersLabel = "Yesterday's Booster";
                        }
                        else
                        {
                            oldBoostersLabel = "Today's Booster";
                        }
                        
                    }
                    else if (MCP.userInfo.currentZingDay % 2 == 0)
                    {
                        if (boosterDay == MCP.userInfo.currentZingDay - 1)
                        {
                            oldBoostersLabel = "Yesterday's Booster";
                        }
                    }

                    // A non-negative score shows the result. Without one, yesterday's object
                    // points to today's machine, and older ones report the booster as not
                    // completed. Each popup clears both flags once DoPopUpBox returns true.
                    score = GetBoosterScore(boosterDay);
                    if(score >= 0)
                    {
                        if (DoPopUpBox(oldBoostersLabel, currentBoosterName + "!\n\nYou scored: " + score.ToString(), PopUpType.achievement))
                        {
                            triggered = false;
                            notToday = false;
                        }
                    }
                    else if (boosterDay == MCP.userInfo.currentZingDay - 1)
                    {
                        if (DoPopUpBox(oldBoostersLabel, currentBoosterName + "!\n\nGo to today's arcade machine to play!", PopUpType.achievement))
                        {
                            triggered = false;
                            notToday = false;
                        }
                    }
                    else
                    {
                        if (DoPopUpBox(oldBoostersLabel, currentBoosterName + "!\n\nYou did not complete this booster.", PopUpType.achievement))
                        {
                            triggered = false;
                            notToday = false;
                        }
                    }
                }
            }
            else
            {
                // The ready popup appears only after the controller reports arrived.
                if ((playerControl.arrived) && DoPopUpBox("Ready for your Zing Booster", currentBoosterName + "!\n\nTime to boost....", PopUpType.zingBooster))
                {
                    triggered = false;

                    // Cancel path; the flag is cleared so a later popup is not read as cancelled.
                    if (popUpCanceled)
                    {
                        popUpCanceled = false;

                        // Move the player to the center, so they are accessable
                        playerControl.arrived = false;
                        playerControl.triggeredMove = false;
                        playerControl.goLeft = false;
                        playerControl.hasTurned = false;
                        playerControl.goCenter = true;
                    }
                    else
                    {
                        // Debug builds go to a fixed screen instead of launching the booster.
                        if (Debug.isDebugBuild)
                        {
                            Application.LoadLevel("ZingBoosterAvailable_Screen");
                        }
                        else
                        {
                            // An empty key from SelectBooster skips the launch and logs a line
                            // instead.
                            if (currentBooster != string.Empty)
                            {
                                StartBooster(currentBooster);
                            }
                            else
                            {
                                Debug.Log("Current Booster not set");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports whether today's booster already has an entry in zingDay: a match on the current day
    /// or, on an even day, on the odd day before it. Debug builds always report false, and missing
    /// booster data also gives false. int.Parse throws if an entry is not a number.
    /// </summary>
    bool BoosterAlreadyDone()
    {
        if (Debug.isDebugBuild == true)
        {
            return false;
        }

        if (MCP.boosterData == null)
        {
            Debug.Log("BoosterDataNotFound");
            return false;
        }

        foreach (string date in MCP.boosterData.zingDay)
        {
            if (int.Parse(date) == MCP.userInfo.currentZingDay)
            {
                return true;
            }
            else if (MCP.userInfo.currentZingDay % 2 == 0)
            {
                if (int.Parse(date) == MCP.userInfo.currentZingDay - 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Called when this object's collider is clicked; triggered is set first so DoGUI reacts, and
    /// on the notToday paths a moving player clears it again.
    /// </summary>
    void OnMouseDown()
    {
        triggered = true;

        // Example: x = 60 gives 10 - 1 = 9, and SelectBooster then receives 9 % 10 = 9.
        int day = (int)(transform.position.x / 6) - 1;

        if (MCP.userInfo != null && day == MCP.userInfo.currentZingDay)
        {
            if (!BoosterAlreadyDone())
            {
                // Starts the walk only if no move is already under way, setting goLeft and
                // clearing goCenter and hasTurned.
                if (!playerControl.triggeredMove)
                {
                    playerControl.arrived = false;
                    playerControl.goLeft = true;
                    playerControl.goCenter = false;
                    playerControl.hasTurned = false;
                    playerControl.triggeredMove = true;

                    if (MCP.userInfo != null && MCP.userInfo.memberProfile != null)
                        currentBooster = SelectBooster(day % 10);
                }
            }
            else
            {
                // Already done today: the result popup is shown instead of the start popup.
                notToday = true;
                if (playerControl.isMoving)
                {
                    triggered = false;
                }

                if (MCP.userInfo != null && MCP.userInfo.memberProfile != null)
                    currentBooster = SelectBooster(day % 10);
            }

        }
        else
        {
            // Any other day's object also gets the result popup, labelled by DoGUI from its day.
            notToday = true;
            if (playerControl.isMoving)
            {
                triggered = false;
            }

            if (MCP.userInfo != null && MCP.userInfo.memberProfile != null)
                currentBooster = SelectBooster(day % 10);
        }
    }
}
