// Stand-in for the publisher SDK's data objects that are missing here: the ad-finished answer and
// the wallet and inventory payloads.
using System.Collections.Generic;

namespace SelriNex.Unity.Base.SDK
{
    public class SpilAdFinishedResponse
    {
        public string type;
        public string reason;
        public string network;

        public enumAdType GetTypeAsEnum()
        {
            switch (type)
            {
                case "rewardVideo": return enumAdType.RewardVideo;
                case "interstitial": return enumAdType.Interstitial;
                case "moreApps": return enumAdType.MoreApps;
                default: return enumAdType.Unknown;
            }
        }
    }

    public class WalletData
    {
        public List<object> currencies = new List<object>();
    }

    public class InventoryData
    {
        public List<object> items = new List<object>();
    }
}
