/*
 * Records one click for the audio sweeper results: whether it was correct, and its time as a
 * string, either converted from a float or kept as given.
 */
using LitJson;


namespace Insight_AudioSweeper
{
    public class ClickInfo
    {
        public bool correct;
        public string clickTime;

        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            this.clickTime = time.ToString();
        }

        public ClickInfo(string time, bool correct)
        {           
            this.correct = correct;
            this.clickTime = time;
        }
    }
}
