using System.Collections.Generic;
using elbeRo.EventSystems;
using elbeRo.Platform;
using CYVATRA.Events.Costumes;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;

namespace CYVATRA.Shop
{
    /// <summary>
    /// The costume the player wears and the costumes the player owns. The choice is kept in the
    /// player prefs; an unknown or unowned choice falls back to the first owned costume.
    /// </summary>
    public static class CostumeManager
    {
        public const string SelectedCostumeKey = "SelectedCostume";

        public static int SelectedCostumeID
        {
            get
            {
                CostumeItem costume = CurrentCostume;
                return costume ? costume.CostumeId : -1;
            }
        }

        public static CostumeItem CurrentCostume
        {
            get
            {
                CostumeItem costume = CostumeDatabase.GetCostumeItem(PlayerPrefsManager.GetInt(SelectedCostumeKey, -1));
                if (costume && costume.IsBought)
                    return costume;
                return CostumeDatabase.GetAllItems().Find(c => c.IsBought);
            }
        }

        public static int NumBoughtCostumes { get { return CostumeDatabase.GetAllItems().FindAll(c => c.IsBought).Count; } }

        /// <summary>
        /// Wears an owned costume; a costume not owned is refused.
        /// </summary>
        public static bool SetCostume(CostumeItem costume)
        {
            if (!costume || !costume.IsBought)
                return false;
            PlayerPrefsManager.SetInt(SelectedCostumeKey, costume.CostumeId);
            EventSystem.Instance.SendEvent<SetCostumeEvent>(e => e.Costume = costume);
            return true;
        }

        /// <summary>
        /// Owns the costume (no payment here: coins, video, store and prizes pay before).
        /// </summary>
        public static void BuyCostume(CostumeItem costume)
        {
            if (!costume || costume.IsBought)
                return;
            costume.IsUnlocked = true;
            EventSystem.Instance.SendEvent<BoughtCostumeEvent>(e => e.Costume = costume);
            DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<CostumeGoal>(1).AddParameter("trigger", CostumeGoal.TriggerType.GetOutfit));
        }

        /// <summary>
        /// Buys a coin costume: refused (false, nothing spent) when owned, not sold for coins or
        /// the coins are too few.
        /// </summary>
        public static bool TryBuyCostume(CostumeItem costume)
        {
            if (!costume || costume.IsBought || !costume.UnlockedByCoins)
                return false;
            if (!LocalPlayer.RemoveCredits(costume.CoinPrice, MoneyType.Coin, "ItemBought", costume.name))
                return false;
            BuyCostume(costume);
            return true;
        }

        /// <summary>
        /// The cheapest visible coin costume not owned yet that the player can now afford, or null.
        /// </summary>
        public static CostumeItem GetNewCostume()
        {
            List<CostumeItem> candidates = CostumeDatabase.GetAllItems().FindAll(c => c.IsVisible && !c.IsBought && c.UnlockedByCoins && c.CanAfford);
            candidates.Sort((a, b) => a.CoinPrice.CompareTo(b.CoinPrice));
            return candidates.Count > 0 ? candidates[0] : null;
        }
    }
}
