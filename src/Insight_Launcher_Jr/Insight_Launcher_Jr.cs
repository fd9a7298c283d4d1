namespace Insight_Launcher_Jr
{
    /// <summary>
    /// The junior Insight: the launcher's run and upload over the junior assessments, ending on
    /// the junior report. The statics are the launcher's own.
    /// </summary>
    public class Insight_Launcher_Jr : global::Insight_Launcher.Insight_Launcher
    {
        public Insight_Launcher_Jr()
        {
            levels = new string[]
            {
                "InsightQuestionaire",
                "CourseSelectorJr",
                "Insight_AudioSweeper_Jr",
                "Insight_BalanceCheck_Jr",
                "Insight_BalanceCheckSpin_Jr",
                "Insight_BalanceCheckStatic_Jr",
                "Insight_ClickTheDots_Jr",
                "Insight_DividedAttention_Jr",
                "Insight_Emotion2_Jr",
                "Insight_Timing_Jr",
                "Insight_JuggleFactor_Jr",
                "Insight_JuggleFactor2_Jr",
                "Insight_PatternTest_Jr",
                "Insight_React2_Jr",
                "Insight_WordRecognition_Jr"
            };
            reportLevel = "InsightFeedbackReport_ScreenJr";
        }
    }
}
