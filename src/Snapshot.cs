using UnityEngine;
using Insight_ClickTheDots;
using Insight_StackMatch2;

/// <summary>
/// Lives on the "SnapshotHybrid" object of the Snapshot assessment. ClickTheDot and StackMatch2
/// find it there, clear isInInsight, set insightsComplete, and have their scores cached here
/// before they load the Snapshot scene again.
/// </summary>
public class Snapshot : MonoBehaviour
{
    public bool insightsComplete = false;
    private bool isInInsight = false;

    // ClickTheDot scores
    public float averageClickDistance, averageClickToCorrect, wm5TotalErrorRate;
    public float averageClickDis, vsTotalErrorRate, firstClickAndOverallClickDiff;

    // StackMatch2 scores
    public float solvedFirstTime, averageExtraSwaps, averageSpeedToComplete;
    public float averageExtraChoices, averageSpeedFirstClick;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void setIsInInsight(bool inInsight)
    {
        isInInsight = inInsight;
    }

    public void CacheValuesFromClickTheDot()
    {
        ClickTheDot test = FindObjectOfType<ClickTheDot>();
        averageClickDistance = test.getAverageClickDistance();
        averageClickToCorrect = test.getAverageClickToCorrect();
        wm5TotalErrorRate = test.getWM5TotalErrorRate();
        averageClickDis = test.getAverageClickDis();
        vsTotalErrorRate = test.getVSTotalErrorRate();
        firstClickAndOverallClickDiff = test.getFirstClickAndOverallClickDiff();
    }

    public void CacheValuesFromStackMatch()
    {
        StackMatch2 test = FindObjectOfType<StackMatch2>();
        solvedFirstTime = test.getSolvedFirstTime();
        averageExtraSwaps = test.getAverageExtraSwaps();
        averageSpeedToComplete = test.getAverageSpeedToComplete();
        averageExtraChoices = test.getAverageExtraChoices();
        averageSpeedFirstClick = test.getAverageSpeedFirstClick();
    }
}
