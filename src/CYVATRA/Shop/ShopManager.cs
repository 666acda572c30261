using CYVATRA.Game.Costumes;
using CYVATRA.Shop.Packages.Unlockables;
using elbeRo.Platform;

namespace CYVATRA.Shop
{
    /// <summary>
    /// Shop state across menus and levels: the item the buy menu shows, and the costume tried out
    /// for one level (then offered for sale after it).
    /// </summary>
    public static class ShopManager
    {
        private static CostumeItem lastTryOutCostume;

        public static AbstractUnlockable CurrentShopItem { get; set; }

        /// <summary>
        /// Worn in the next level instead of the chosen costume; null when none is tried out.
        /// </summary>
        public static CostumeItem CurrentTryOutCostume { get; set; }

        /// <summary>
        /// A costume worth trying: visible, not owned, sold (not unlocked by a video: the buy menu
        /// that offers it after the level has no video) and with more speed plus air time than the
        /// worn one; the cheapest wins. Costumes already recommended once are left out unless
        /// includeShown.
        /// </summary>
        public static CostumeItem GetTryOutCostume(bool includeShown, bool onlyBetter)
        {
            CostumeItem current = CostumeManager.CurrentCostume;
            float currentStats = current ? current.Speed + current.AirTime : 0f;
            CostumeItem best = null;
            foreach (CostumeItem costume in CostumeDatabase.GetAllItems())
            {
                if (!costume.IsVisible || costume.IsBought || costume.UnlockViaVideo || (!includeShown && costume.WasShownAsRecommendedCostume))
                    continue;
                if (onlyBetter && costume.Speed + costume.AirTime <= currentStats)
                    continue;
                if (!best || costume.CoinPrice < best.CoinPrice)
                    best = costume;
            }
            return best;
        }

        /// <summary>
        /// The level ended: the try-out stops, and the costume is kept for the offer after it.
        /// </summary>
        public static void FinishTryOutMode()
        {
            if (CurrentTryOutCostume)
                lastTryOutCostume = CurrentTryOutCostume;
            CurrentTryOutCostume = null;
        }

        /// <summary>
        /// The level was left or restarted: the try-out ends without an offer.
        /// </summary>
        public static void ExitTryOutMode()
        {
            CurrentTryOutCostume = null;
            lastTryOutCostume = null;
        }

        /// <summary>
        /// After a try-out level, offers the tried costume in the buy menu (once).
        /// </summary>
        public static bool TryShowPromotion(ref string nextMenu)
        {
            CostumeItem costume = lastTryOutCostume;
            lastTryOutCostume = null;
            if (!costume || costume.IsBought)
                return false;
            CurrentShopItem = costume;
            PlayerPrefsManager.SetInt("CurrentBuyItem", costume.CostumeId);
            nextMenu = "ShopBuy";
            return true;
        }
    }
}
