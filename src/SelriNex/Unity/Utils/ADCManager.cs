/// <summary>
/// Members take implicit values from their order, so inserting one shifts those after it.
/// </summary>
public enum GridNavigationType
{
	Previous,
	Next
}

public enum ADCVideoZoneType
{
    None,
    Interstitial,
    V4VC,
}

public enum LeaderboardSubmitType
{
    World,
    Level
}

namespace SelriNex.Unity.Utils
{

    /// <summary>
    /// Use this to indicate the type of ADs
    /// </summary>
    public enum enumAdType
    {
        RewardVideo,
        Interstitial,
        MoreApps,
        Unknown
    }
}
