/*
 * Freezes a Rigidbody while a Chartboost interstitial or rewarded video is on screen and releases
 * it afterwards, by toggling isKinematic from the SDK's display and close events; it needs a
 * Rigidbody on the same GameObject.
 */
using UnityEngine;

public class ChartboostDisablePhysics : MonoBehaviour
{
    private void Awake()
    {
        ChartboostSDK.Chartboost.didDismissInterstitial += HandleDidFinishInterstitialEvent;
        ChartboostSDK.Chartboost.didDisplayInterstitial += HandleDidShowInterstitialEvent;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo += HandleDidShowInterstitialEvent;
        ChartboostSDK.Chartboost.didCloseRewardedVideo += HandleDidFinishInterstitialEvent;
    }

    private void OnDestroy()
    {
        // The events are static, so the handlers are removed here; otherwise they would keep
        // calling into a destroyed component.
        ChartboostSDK.Chartboost.didDismissInterstitial -= HandleDidFinishInterstitialEvent;
        ChartboostSDK.Chartboost.didDisplayInterstitial -= HandleDidShowInterstitialEvent;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo -= HandleDidShowInterstitialEvent;
        ChartboostSDK.Chartboost.didCloseRewardedVideo -= HandleDidFinishInterstitialEvent;
    }

    private void HandleDidFinishInterstitialEvent(ChartboostSDK.CBLocation location)
    {
        // Dismissed interstitials and closed rewarded videos both end here and set isKinematic to
        // false, whatever its value before the ad.
        GetComponent<Rigidbody>().isKinematic = false;
    }

    private void HandleDidShowInterstitialEvent (ChartboostSDK.CBLocation location)
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }
}
