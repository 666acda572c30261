// Stand-in for the Adjust SDK: tracked events are printed.
public static class Adjust
{
	public static void trackEvent(string eventToken)
	{
		UnityEngine.Debug.Log("[Adjust] track " + eventToken);
	}
}
