using UnityEngine;

/// <summary>
/// The game's Google Analytics tracker, made on first use and kept across scenes.
/// </summary>
public static class GoogleAnalyticsCYVATRA
{
	private static GoogleAnalyticsV3 analytics;

	public static GoogleAnalyticsV3 Analytics
	{
		get
		{
			if (!analytics)
			{
				GameObject go = new GameObject("GoogleAnalytics");
				Object.DontDestroyOnLoad(go);
				analytics = go.AddComponent<GoogleAnalyticsV3>();
			}
			return analytics;
		}
	}
}
