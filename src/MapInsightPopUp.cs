/*
 * Shows an insight pop-up after the object is clicked outside the tutorial, choosing each GUI pass
 * between suggesting, requiring or reviewing insight from MCP.insightStatus.
 */
using UnityEngine;

public class MapInsightPopUp : MenuScreen {
	
    public bool triggered;
    public int zingDay;

    void Start () {
        gameObject.layer = LayerMask.NameToLayer("World");
    }

    void OnMouseDown() {
        if ( !MCP.isTutorial ) {
            triggered = true;
        }
    }

    public override void DoGUI ()
    {
        // SuggestInsight is checked before ForceInsight, so when both are set the suggestion wins;
        // when neither is set, the history pop-up is shown.
        if(triggered) {
            if ( MCP.insightStatus.SuggestInsight ) { 
                if(DoPopUpBox( "Insight",
                             MCP.Text(119),
                             PopUpType.suggestInsight) ) { // yes, no, cancel
                    // Clearing triggered hides the pop-up until the next click; this suggestion
                    // branch loads no scene here.
                    triggered = false;
                }
            }
            else if ( MCP.insightStatus.ForceInsight ) {
                if(DoPopUpBox( "Insight",
                             "Time to do your Insight assessment",
                             PopUpType.doInsight) ) { // yes
                    triggered = false;
                    // popUpCanceled is read after DoPopUpBox returns true; only an answer that is
                    // not cancelled loads a screen, with the junior or regular one chosen by
                    // MCP.isJunior.
                    if ( popUpCanceled ) { // cancelled
                        Debug.Log("Hit");
                    }
                    else { // okay
                        // load insight launcher
                        LoadMenu(MCP.isJunior ? "Insight_Launcher_Jr" : "Insight_Launcher" );
                    }
                }
            }
            else {
                if(DoPopUpBox( "Insight History",
                             "View your Insight History.",
                             PopUpType.zingBooster) ) { // yes
                    triggered = false;
                    if ( popUpCanceled ) { // cancelled
                        Debug.Log("Hit");
                    }
                    else { // okay
                        // load insight report
                        LoadMenu(MCP.isJunior ? "InsightFeedbackReport_ScreenJr" : "InsightFeedbackReport_Screen");
                    }
                }
                
            }
        }
    }
}
