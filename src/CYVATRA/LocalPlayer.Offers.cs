using System;
using elbeRo.Platform;
using CYVATRA.Platform.IAP;
using CYVATRA.Platform.IAP.Components;
using CYVATRA.UI.Dialogues.PrizeWheel;

namespace CYVATRA
{
    /// <summary>
    /// The offers made to the player: the deal promotion and the prize wheel.
    /// </summary>
    public sealed partial class LocalPlayer
    {
        private const string DealStartKey = "LocalPlayer.DealPromotionStart";

        /// <summary>
        /// The first deal the player can still buy, or null.
        /// </summary>
        public static IAPItemSettings CurrentDealPromotion
        {
            get
            {
                PromotionDealComponent deal = IAPItemDatabase.GetListOfItemsWithComponent<PromotionDealComponent>().Find(d => d.CanPurchase);
                return deal != null ? deal.Item : null;
            }
        }

        /// <summary>
        /// A deal runs for its Duration (seconds) from the first time it is looked at.
        /// </summary>
        public static bool DealPromotionActive
        {
            get
            {
                IAPItemSettings item = CurrentDealPromotion;
                if (!item)
                {
                    return false;
                }
                DateTime start = PlayerPrefsManager.GetDateTime(DealStartKey);
                if (start == DateTime.MinValue)
                {
                    start = DateTime.Now;
                    PlayerPrefsManager.SetDateTime(DealStartKey, start);
                }
                return DateTime.Now < start.AddSeconds(item.GetComponent<PromotionDealComponent>().Duration);
            }
        }

        /// <summary>
        /// The deal runs again from the next time it is looked at.
        /// </summary>
        public static void ResetPromotionDealTimer()
        {
            PlayerPrefsManager.DeleteKey(DealStartKey);
        }

        /// <summary>
        /// A player who never spun the wheel gets its free spin button.
        /// </summary>
        public static void InitializePrizeWheel()
        {
            if (PlayerPrefsManager.GetDateTime(UIPrizeWheelDialog.TimeStampKey) == DateTime.MinValue)
            {
                PlayerPrefsManager.SetBool(PrizeWheelReward.FreeSpinButtonActiveKey, true);
            }
        }
    }
}
