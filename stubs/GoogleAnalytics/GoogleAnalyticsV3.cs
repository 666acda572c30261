// Stand-in for Google Analytics for Unity (GoogleAnalyticsV3 component): logged events are printed.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[GoogleAnalytics] track " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
	}
}
