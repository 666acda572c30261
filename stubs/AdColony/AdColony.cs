// Stand-in for the AdColony SDK: the V4VC (rewarded) video is always available and plays to its end;
// its result delegates fire on a later frame.
using System;

public static class AdColony
{
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;

	public static bool IsV4VCAvailable(string zoneId)
	{
		return true;
	}

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		UnityEngine.Debug.Log("[AdColony] video played: " + zoneId);
		StubLoop.Later(() =>
		{
			OnVideoFinished?.Invoke(true);
			OnV4VCResult?.Invoke(true, zoneId, 1);
		});
		return true;
	}
}
