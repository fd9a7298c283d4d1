/*
 * A MenuScreen that shows the trial-expired popup. Start loads textures and computes the popup
 * rectangle, and the base class calls DoGUI on each GUI pass to draw it. One button opens the
 * insight report scene, picking the junior version when MCP.isJunior is set. The other opens a
 * feedback email.
 */
using UnityEngine;

public class TrialExpired : MenuScreen {
   Rect popUpWindow;
   Texture popUpTex;
   Texture buttonTex;
   GUIStyle buttonStyle;

	
	void Start ()
	{
        Init();
        isPopUpVisible = false;
        buttonStyle = new GUIStyle();
        buttonStyle.alignment = TextAnchor.MiddleCenter;
        popUpTex = Resources.Load("GUI/app_popup_bg") as Texture;
        fadeBackground = Resources.Load("menu_bg") as Texture;
        buttonTex = Resources.Load("GUI/LL_Blue") as Texture;
        // The popup is centred and covers 75% of each screen dimension. On an 800×600 screen it is
        // Rect(100, 75, 600, 450). The size is fixed in Start and does not follow later resolution
        // changes.
        popUpWindow = new Rect(Screen.width * 0.125f, Screen.height * 0.125f, Screen.width * 0.75f, Screen.height * 0.75f);
	}

    public override void DoGUI()
    {
        DoPopUpMessage(popUpWindow);
    }

    void DoPopUpMessage(Rect rect)
    {
        DoTitleBar("Trial Expired");
        GUI.DrawTexture(new Rect(0, 0, popUpWindow.height * 0.15f, popUpWindow.height * 0.15f), news_infoImage, ScaleMode.StretchToFill, true, 10.0F);
        // IMGUI draws in call order, so the popup texture and the labels that follow sit on top of
        // this full-screen background.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeBackground);
        GUI.DrawTexture(popUpWindow, popUpTex);

        // Every position is a fraction of rect, so the layout scales with the popup.
        GUI.Label( new Rect( rect.x + rect.width * 0.1f, rect.y + rect.height * 0.15f, rect.width * 0.8f, rect.height * 0.2f) , "You have completed the first month of you ZingUp course. We would love to hear how you got on.", "PopUpText");
        GUI.Label( new Rect( rect.x + rect.width * 0.1f, rect.y + rect.height * 0.32f, rect.width * 0.8f, rect.height * 0.2f) , "Most people start to notice significant changes at the three month stage, but you may have started to experience benefits already.", "PopUpText");
        GUI.Label(new Rect( rect.x + rect.width * 0.1f, rect.y + rect.height * 0.55f, rect.width * 0.8f, rect.height * 0.2f) , "Imagine what you could achieve if you completed your entire ZingUp course. Please let us know how you got on.", "PopUpText");

        // The button texture is drawn first. The DoButton area is a little wider, and its style
        // has no background, so the drawn texture shows beneath the centred text.
        GUI.DrawTexture(new Rect(rect.x + rect.width * 0.17f, rect.y + rect.height * 0.78f, rect.width * 0.23f, rect.height * 0.1f), buttonTex);
        if (DoButton(new Rect(rect.x + rect.width * 0.16f, rect.y + rect.height * 0.78f, rect.width * 0.24f, rect.height * 0.1f), "Insight Report", buttonStyle, true))
        {
            // The scene is chosen once, at click time.
            Application.LoadLevel(MCP.isJunior ? "InsightFeedbackReport_ScreenJr" : "InsightFeedbackReport_Screen");
        }

        GUI.DrawTexture(new Rect(rect.x + rect.width * 0.59f, rect.y + rect.height * 0.78f, rect.width * 0.25f, rect.height * 0.1f), buttonTex);
        if (DoButton(new Rect(rect.x + rect.width * 0.585f, rect.y + rect.height * 0.78f, rect.width * 0.26f, rect.height * 0.1f), "Leave Feedback", buttonStyle, true))
        {
            string subject = "ZingUp Feedback";
            string email = "hello@feedback.example";
            // Hands a mailto link with a preset subject to the platform's default mail handler.
            Application.OpenURL("mailto:" + email + "?subject=" + subject);
        }
    }
}
