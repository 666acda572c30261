/*
 * Wraps AdColony rewarded video for one zone. PlayV4VCAd stores a callback and shows an ad only
 * when the zone reports one available. OnV4VCResult then runs that callback once on a successful
 * reward and clears it.
 */
using UnityEngine;
using elbeRo.Singleton;
using System;

public class AdColonyCYVATRA : MonoBehaviourSingleton<AdColonyCYVATRA>
{	
	string appVersion = "version:1.0,store:google";
	
	string appID = "YOUR_ADCOLONY_APP_ID";
	
	string zoneId = String.Empty;
	private Action onCompleted;

	protected override void OnAwake()
	{
	}
	
	public void PlayV4VCAd(Action onCompleted)
	{
		if(AdColony.IsV4VCAvailable(this.zoneId))
		{
			// The callback is stored only when an ad is shown, so a call with nothing available
			// never fires it.
			this.onCompleted = onCompleted;
			bool success = AdColony.ShowV4VC(false, this.zoneId);
		}
	}

	public bool IsVideoAvailable()
	{
		return AdColony.IsV4VCAvailable(this.zoneId);
	}
	
	// Called when an ad is finished playing
	private void OnVideoFinished(bool ad_was_shown)
	{
		Debug.Log("[AdColony]: On Video Finished");
	}

	// Called when a v4vc attempt completes
	private void OnV4VCResult(bool success, string name, int amount)
	{
		if(success)
		{
			if(this.onCompleted != null)
			{
				this.onCompleted();
				// Clearing the callback after the call stops a repeated result from granting the
				// reward twice.
				this.onCompleted = null;
			}
		}
	}
	
	public void OnAdAvailabilityChange(bool availability, string zoneId)
	{
	    if (availability && zoneId == this.zoneId)
		{
	        Debug.Log("[AC] - AdColony Ads available!");
	    }
		else
		{
	        Debug.Log("[AC] - AdColony Ads NOT available!");
	    }
	}
}
