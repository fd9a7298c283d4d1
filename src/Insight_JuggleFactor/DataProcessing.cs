/*
 * Plain data holders for recorded results: one Data gathers a ResultsData per stage, and each
 * ResultsData lists ClickInfo entries with their times kept as strings. Constructors create the
 * lists, so callers can add entries at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Insight_JuggleFactor {
    public class ResultsData {
        public string stageID;
        public int scoreDifference;
        public int correctAnswer;
        public int usersAnswer;
        public string totalAnswerTime;
        public List<ClickInfo> clickInfo;

        public ResultsData() {
            clickInfo = new List<ClickInfo>();
        }
    }

    public class Data {
        public string feedbackPositive;
        public List<ResultsData> levelData = new List<ResultsData>();

        public Data() {
            // Replaces the list made by the field initializer, so each Data starts empty.
            levelData = new List<ResultsData>();
            feedbackPositive = "True";
        }
    }

    public class ClickInfo {
        public bool correct;
        public string clickTime;

        public ClickInfo(float time, bool correct) {
            this.correct = correct;
            // float.ToString follows the current culture, so decimal separators may vary.
            clickTime = time.ToString();
        }

        public ClickInfo(string time, bool correct) {
            this.clickTime = time;
            this.correct = correct;
        }
    }

}
