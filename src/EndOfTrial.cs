using System;
using UnityEngine;

/// <summary>
/// This class determines if the user is using a trial account and has run out of the alloted trial time.
/// If they are out of trial time, will present user with the option of either taking the next test as a
/// final test, or upgrading their account.
/// </summary>
public class EndOfTrial : MenuScreen
{
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Determines if the user is out of trial time.
    /// </summary>
    /// <returns>True if user is out of time, false otherwise.</returns>
    private bool IsUserOutOfTrialTime()
    {
        // Account age is measured from local time, so a created value in another time zone shifts
        // the result by that offset.
        long timeDiff = DateTime.Now.Ticks - MCP.userInfo.created.Ticks;
        TimeSpan tSpan = TimeSpan.FromTicks(timeDiff);

        // TimeSpan.Days truncates, so the trial counts as expired only from 32 full days after
        // creation.
        if (tSpan.Days > 31)
        {
            return true;
        }

        return false;
    }

    private void Update()
    {
        // Trial checks are skipped in debug builds and while no user is logged in; the component
        // keeps running and checks again next frame.
        if (!Debug.isDebugBuild && MCP.userInfo != null)
        {
            if (MCP.userInfo.isTrial == "0") //not a trial account
            {
                // Turning this component off stops Update and DoGUI for non-trial users.
                enabled = false; //stop monitoring this screen
            }
            else
            {
                //check if the trial time is over
                if (IsUserOutOfTrialTime())
                {
                    // int.Parse throws on a null or non-numeric value, which ends this Update
                    // call.
                    int currInsight = int.Parse(MCP.userInfo.memberProfile.currentInsightNumber);

                    // A user already at insight 2 or later is sent to the TrialExpired scene
                    // rather than offered another test.
                    if (currInsight >= 2)  // no further insights available
                    {
                        Application.LoadLevel("TrialExpired");
                    }
                    else if (GetComponent<MenuScreen>() != null)
                    {
                        // GetComponent<MenuScreen> can return this component itself, since it is a
                        // MenuScreen.
                        GetComponent<MenuScreen>().enabled = false;    // stop scene monitoring
                    }

                }
                else
                {
                    enabled = false;    // trial time remains, stop monitoring this screen
                }
            }
        }
    }

    public override void DoGUI()
    {
        if (!Debug.isDebugBuild && MCP.userInfo != null)
        {
            DoPopUpBox("Trial Expired", "You have run out of trial time. You may now take another insight test to see how you have got on.",
            PopUpType.firstLaunch);
            // Once the popup is dismissed, the launcher scene for the user's age group is loaded.
            if (!isPopUpActive())
            {
                if(MCP.isJunior)
                        Application.LoadLevel("Insight_Launcher_Jr");
                 else
                      Application.LoadLevel("Insight_Launcher");
            }
        }
    }
}
