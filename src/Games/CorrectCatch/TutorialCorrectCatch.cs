/*
 * Shows Ball.feedback near the bottom of a screen region while feedbackTimer stays above zero:
 * Update counts the timer down every frame and DoGUI draws the label. GameManager.SpawnBall sets
 * the timer to 0.1 in the demo state, and Disable switches this component off.
 */
using UnityEngine;


namespace Games.CorrectCatch
{
    public class TutorialCorrectCatch : MenuScreen
    {

        Rect groupRect;
        private Rect screenSize;
        public float feedbackTimer = 0.1f;

        // Use this for initialization
        void Start()
        {


        }

        public void Disable()
        {
            this.enabled = false;
        }

        // Update is called once per frame
        void Update()
        {
            feedbackTimer -= Time.deltaTime;
        }

        public override void DoGUI()
        {
            //Check if screen size is now different
            if (screenSize.width == 0 || Screen.width != screenSize.width)
            {
                // groupRect is rebuilt only when the screen width changes or is unset.
                screenSize = new Rect(0, 0, Screen.width, Screen.height);
                groupRect = new Rect(screenSize.width * 0.4033f, screenSize.height * 0.15f, screenSize.width * 0.53335f, screenSize.height * 0.6f);
            }


            // SCORE UI
            if (feedbackTimer > 0)
                GUI.Label(new Rect(groupRect.x, groupRect.y + groupRect.height * 0.9f, groupRect.width, groupRect.height * 0.1f), Ball.feedback, "Heading1CenterWhite");

        }
    }

}
