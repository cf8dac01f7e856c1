/*
 * Builds one summary string at start from character, level, total play time and highest power
 * level. It then logs that string as a single screen view on the first frame in which the
 * analytics instance exists.
 */
using UnityEngine;

public class AnalyticsScreenTracker : MonoBehaviour 
{

    private bool screenViewed = false;
    private string trackingInfo;
    
    void Start ()
    {
        // view common values
        trackingInfo = "Player: " + DataManager.GetCharacter();
        trackingInfo += " - Level: " + DataManager.GetStat(DataManager.level);
        trackingInfo += " - Time: " + TotalGameTime.ParseToTime(DataManager.GetStat("Total Game Time"));
        trackingInfo += " - PL: " + DataManager.ParseLongInteger(DataManager.GetHighscore());
        
        screenViewed = true;
    }    
    void Update() 
    {
        if(GoogleAnalytics.instance && screenViewed) 
        {
            GoogleAnalytics.instance.LogScreen(trackingInfo);
            screenViewed = false;
        }
    }
}
