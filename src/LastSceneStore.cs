/*
 * Keeps one persistent object across scene loads that records the last scene visited and, while a
 * feedback report screen is open, grabs that screen's insight data. When MyZing_Screen loads after
 * an insight launcher scene, it enables the popup on the main camera, passes it the first skill
 * name found, and destroys itself.
 */
using UnityEngine;

public class LastSceneStore : MonoBehaviour
{
    InsightFeedback_Screen.CurrentInsightHistory data;
    public string lastSceneName = string.Empty;
    public string highestSkillName = string.Empty;
    void Start()
    {
        // GameObject.Find returns a single object with this name; if that is another instance,
        // this copy is destroyed so only one survives scene loads.
        GameObject go = GameObject.Find(gameObject.name);
        if(go != gameObject) Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if(Application.loadedLevelName == "MyZing_Screen")
        {
            if (lastSceneName == "Insight_Launcher" || lastSceneName == "Insight_Launcher_Jr")
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ActivePopUpMessage>().enabled = true;
                // Reads the first component of the first insight entry, once the report has filled
                // them; while the data is still missing or empty no skill is set.
                if (data != null && data.currentInsightData != null && data.currentInsightData.Length > 0 && data.currentInsightData[0].ComponentList.Count > 0)
                    highestSkillName = data.currentInsightData[0].ComponentList[0].ComponentNames;
                if (highestSkillName != string.Empty)
                {
                    GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ActivePopUpMessage>().SetHighestSkill(highestSkillName);
                }
            }
            Destroy(gameObject);
        }

        // Report screens leave lastSceneName untouched, so it still names the scene before the
        // report; data is copied only once.
        if (Application.loadedLevelName == "InsightFeedbackReport_Screen" || Application.loadedLevelName == "InsightFeedbackReport_ScreenJr")
        {
            if (data == null && GameObject.FindGameObjectWithTag("MainCamera").GetComponent<InsightFeedback_Screen>().currentInsightData != null)
            {
                data = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<InsightFeedback_Screen>().currentInsightData;
            }
        }
        else
        {
            lastSceneName = Application.loadedLevelName;
        }
    }


}
