using UnityEngine;
using System.Collections;

namespace Insight_Launcher
{
    /// <summary>
    /// Runs one Insight: loads the assessment scenes in order by currentAssessment and, after the
    /// last one, the report. It stays loaded across the assessments. Each assessment uploads its
    /// result through StartSendData, waits while isTransmitting, then raises currentAssessment and
    /// sets allowLoad, which makes this launcher load the next scene.
    /// </summary>
    public class Insight_Launcher : MonoBehaviour
    {
        public static bool isTransmitting = false;
        public static int currentAssessment = 0;
        public static bool allowLoad = false;

        /// <summary>
        /// The assessment scenes, in the order they are taken.
        /// </summary>
        public string[] levels =
        {
            "InsightQuestionaire",
            "CourseSelector",
            "Insight_AudioSweeper",
            "Insight_BalanceCheck",
            "Insight_BalanceCheckSpin",
            "Insight_BalanceCheckStatic",
            "Insight_ClickTheDots",
            "Insight_DividedAttention",
            "Insight_Emotion2",
            "Insight_GolfTiming",
            "Insight_JuggleFactor",
            "Insight_PatternTest",
            "Insight_React1",
            "Insight_React2",
            "Insight_StackMatch2",
            "Insight_WordRecognition"
        };
        public string reportLevel = "InsightFeedbackReport_Screen";

        private static Insight_Launcher running = null;

        protected void Start()
        {
            if (running != null)
            {
                // The questionnaire returns to this scene when it is done: the running launcher
                // moves on past it, as after any other assessment.
                currentAssessment++;
                allowLoad = true;
                Destroy(gameObject);
                return;
            }
            running = this;
            DontDestroyOnLoad(gameObject);

            currentAssessment = 0;
            InsightBase.insightProgress = 0;
            InsightBaseJr.insightProgress = 0;
            isTransmitting = false;
            allowLoad = true;
        }

        protected void Update()
        {
            if (!allowLoad || running != this)
                return;
            allowLoad = false;

            if (currentAssessment < levels.Length)
            {
                Application.LoadLevel(levels[currentAssessment]);
            }
            else
            {
                running = null;
                Destroy(gameObject);
                Application.LoadLevel(reportLevel);
            }
        }

        /// <summary>
        /// Uploads one assessment result for the logged-in member. A failed send is tried again up
        /// to Constants.RESEND_ATTEMPTS times. Without a member nothing is sent.
        /// </summary>
        public static IEnumerator StartSendData(string json, string testName, string version)
        {
            if (MCP.userInfo == null)
            {
                Debug.Log("StartSendData(" + testName + "): no member, not sent");
                yield break;
            }

            isTransmitting = true;
            for (int attempt = 0; attempt < Constants.RESEND_ATTEMPTS; attempt++)
            {
                WWWForm form = new WWWForm();
                form.AddBinaryData("binary", new byte[1]);
                form.AddField("guid", MCP.userInfo.guid);
                form.AddField("username", MCP.userInfo.username);
                form.AddField("hash", MCP.Md5Sum(MCP.userInfo.guid + MCP.secretKey));
                form.AddField("testName", testName);
                form.AddField("version", version);
                form.AddField("data", json);

                WWW hs_post = new WWW(MCP.serverURL + "Insight/SaveInsightResult.php", form);
                yield return hs_post;

                if (hs_post.error == null)
                {
                    Debug.Log("StartSendData(" + testName + "): Success: " + hs_post.text);
                    break;
                }
                Debug.Log("StartSendData(" + testName + "): ERROR: " + hs_post.error);
            }
            isTransmitting = false;
        }
    }
}
