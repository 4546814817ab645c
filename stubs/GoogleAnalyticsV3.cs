// Stand-in for the Google Analytics plugin's component: events go to the log.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("analytics: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }
}
