using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Shop.Packages.Unlockables;

namespace CYVATRA.Game.DressUp
{
    /// <summary>
    /// An item of the dress-up menu. It is bought for coins or won; owning it is cloud-saved, and the
    /// value set is written as it is (the console's reset relocks).
    /// </summary>
    public abstract class DressUpItem : AbstractPrizeItem
    {
        public override PrizeRewardType RewardType { get { return PrizeRewardType.DressUpItem; } }

        public override bool IsUnlocked
        {
            get { return UnlockType == UnlockType.InitiallyOwned || CloudSave.GetBool("DressUp." + Id + ".Unlocked", (local, cloud) => local || cloud, false); }
            set { CloudSave.SetBool("DressUp." + Id + ".Unlocked", value, (target, cloud) => target); }
        }

        public void Unlock()
        {
            if (IsUnlocked)
                return;
            IsUnlocked = true;
            DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<CostumeGoal>(1).AddParameter("trigger", CostumeGoal.TriggerType.GetDressup));
        }

        /// <summary>
        /// Won or unlocked by a package, it is owned at once like a bought one.
        /// </summary>
        public override void UnlockPrizeItem(int amount)
        {
            Unlock();
        }

        public override void UnlockByPackage(bool restored)
        {
            Unlock();
        }

        /// <summary>
        /// Refused (false, nothing spent) when it is owned already or the coins are too few.
        /// </summary>
        public bool TryBuy()
        {
            if (IsUnlocked || !LocalPlayer.RemoveCredits(CoinPrice, MoneyType.Coin, "ItemBought", "DressUp"))
                return false;
            Unlock();
            return true;
        }
    }
}
