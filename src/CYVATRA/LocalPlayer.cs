using elbeRo.Platform;
using elbeRo.Singleton;
using CYVATRA.UI;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;

namespace CYVATRA
{
    /// <summary>
    /// The player of this device: the wallet and the play counters here; the save record, the
    /// costume data and the offers in the other parts of this class.
    /// </summary>
    public sealed partial class LocalPlayer : AbstractSingleton<LocalPlayer>
    {
        private const string DepositSuffix = "_Deposit";
        private const string WithdrawSuffix = "_Withdraw";

        #region Wallet
        /// <summary>
        /// The balance is the stored balance plus everything added less everything spent. Added and
        /// spent amounts only grow, so their device and cloud copies merge to the higher one. Every
        /// change is announced as a PlayerPrefsEvent with the changed key.
        /// </summary>
        public static int GetCredits(MoneyType moneyType = MoneyType.Coin)
        {
            string key = CurrencyUtils.GetMoneyPlayerPrefName(moneyType);
            return PlayerPrefsManager.GetInt(key) + CloudSave.GetInt(key + DepositSuffix, Mathf.Max) - CloudSave.GetInt(key + WithdrawSuffix, Mathf.Max);
        }

        public static bool HasEnoughCredits(int amount, MoneyType moneyType = MoneyType.Coin)
        {
            return GetCredits(moneyType) >= amount;
        }

        public static void AddCredits(int amount, MoneyType moneyType = MoneyType.Coin, PlayerDataUpdateReasons reason = PlayerDataUpdateReasons.BonusFeatures, string location = null, string item = null)
        {
            AddCredits(amount, moneyType, reason.ToString(), item == null ? location : location + " " + item);
        }

        /// <summary>
        /// reason and location only go to the log.
        /// </summary>
        public static void AddCredits(int amount, MoneyType moneyType, string reason, string location)
        {
            if (amount > 0)
            {
                Book(moneyType, DepositSuffix, amount, reason, location);
            }
        }

        public static bool RemoveCredits(int amount, MoneyType moneyType = MoneyType.Coin, PlayerDataUpdateReasons reason = PlayerDataUpdateReasons.ItemBought, string location = null, string item = null)
        {
            return RemoveCredits(amount, moneyType, reason.ToString(), item == null ? location : location + " " + item);
        }

        /// <summary>
        /// Refused (false, nothing spent) when the balance is smaller than the amount.
        /// </summary>
        public static bool RemoveCredits(int amount, MoneyType moneyType, string reason, string location)
        {
            if (amount < 0 || !HasEnoughCredits(amount, moneyType))
            {
                return false;
            }
            if (amount > 0)
            {
                Book(moneyType, WithdrawSuffix, amount, reason, location);
            }
            return true;
        }

        private static void Book(MoneyType moneyType, string suffix, int amount, string reason, string location)
        {
            string key = CurrencyUtils.GetMoneyPlayerPrefName(moneyType) + suffix;
            CloudSave.SetInt(key, CloudSave.GetInt(key, Mathf.Max) + amount, Mathf.Max);
            Debug.LogFormat("LocalPlayer: {0}{1} {2} ({3}, {4}), balance {5}", suffix == DepositSuffix ? "+" : "-", amount, moneyType, reason, location, GetCredits(moneyType));
        }
        #endregion

        #region Counters
        public static int StartedLevelCount
        {
            get { return PlayerPrefsManager.GetInt("LocalPlayer.StartedLevelCount"); }
            set { PlayerPrefsManager.SetInt("LocalPlayer.StartedLevelCount", value); }
        }

        public static int PlayedLevelCount
        {
            get { return PlayerPrefsManager.GetInt("LocalPlayer.PlayedLevelCount"); }
            set { PlayerPrefsManager.SetInt("LocalPlayer.PlayedLevelCount", value); }
        }

        /// <summary>
        /// The app version in which the player last followed a cross promotion.
        /// </summary>
        public static string PromotionAcceptedVersion
        {
            get { return PlayerPrefsManager.GetString("LocalPlayer.PromotionAcceptedVersion"); }
            set { PlayerPrefsManager.SetString("LocalPlayer.PromotionAcceptedVersion", value); }
        }
        #endregion
    }
}
