/*
 * Holds whether one click was correct and its time as text; the float constructor turns the time
 * into a string with ToString.
 */
using UnityEngine;

namespace Insight_JuggleFactor_Jr
{
    public class ClickInfo
    {
        public bool correct;
        public string clickTime;

        public ClickInfo(float time, bool correct)
        {
            this.correct = correct;
            clickTime = time.ToString();
        }

        public ClickInfo(string time, bool correct)
        {
            clickTime = time;
            this.correct = correct;
        }
    }
}
