/*
 * Four ad types; Unknown is the last value, not the zero default.
 */
namespace SelriNex.Unity.Base.SDK
{
    public enum enumAdType
    {
        RewardVideo,
        Interstitial,
        MoreApps,
        Unknown
    }
}
