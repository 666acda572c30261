using System;
using System.Collections.Generic;
using System.Linq;
using CYVATRA.UI.Dialogues.PrizeWheel;
using UnityEngine;

namespace CYVATRA.GameLogic
{
    /// <summary>
    /// The game's tuning and feature switches: the asset Resources/GameSettings, read through
    /// static members. Durations are given in seconds.
    /// </summary>
    public partial class GameSettings : AbstractSettings
    {
        /// <summary>
        /// A named list of assets (for example "Worlds", "CostumeShop").
        /// </summary>
        [Serializable]
        public class AssetList
        {
            public string name;
            public List<UnityEngine.Object> items = new List<UnityEngine.Object>();
        }

        private const string fileName = "GameSettings";

        private static GameSettings instance;

        [SerializeField] private FeatureSwitch enableRemoveAds;
        [SerializeField] private FeatureSwitch enableCrossPromotion;
        [SerializeField] private int levelsForCrossPromotion = 5;
        [SerializeField] private bool enableRecommendedStats;
        [SerializeField] private bool recommendedCostumesVideo;
        [SerializeField] private bool dressUpEnabled;
        [SerializeField] private bool allowEarlyUnlockLevel;
        [SerializeField] private bool saveParentalGateSuccess;
        [SerializeField] private SeasonEvent seasonEvent;
        [SerializeField] private int tryOutCoinPrice;
        [SerializeField] private int rewardedVideoCoins;
        [SerializeField] private int facebookButtonCoins;
        [SerializeField] private float surpriseChestCostumePropability;
        [SerializeField] private int surpriseChestCoinReward;
        [SerializeField] private int freeChestKeysAmountPerCycle;
        [SerializeField] private float freeChestKeyCooldown;
        [SerializeField] private float freeSpinDuration;
        [SerializeField] private float coinModeCooldown;
        [SerializeField] private float questCooldown;

        /// <summary>
        /// The satisfaction needed for the first, second, third ... star.
        /// </summary>
        [SerializeField] private List<int> starSatisfaction = new List<int>();

        /// <summary>
        /// The coins paid for winning star i (index i).
        /// </summary>
        [SerializeField] private List<int> levelStarCoins = new List<int>();

        /// <summary>
        /// The price of costume skill upgrade level i (index i); the count is the highest level.
        /// </summary>
        [SerializeField] private List<int> upgradePrices = new List<int>();

        /// <summary>
        /// The highest costume speed the prize wheel offers on login day i + 1; later days use the
        /// last value.
        /// </summary>
        [SerializeField] private List<float> dailySpinCostumeSpeedValues = new List<float>();

        [SerializeField] private List<PrizeWheelRewardSlot> prizeWheelRewardSlots = new List<PrizeWheelRewardSlot>();
        [SerializeField] private List<RewardedVideoLimits> rewardedVideoLimits = new List<RewardedVideoLimits>();
        [SerializeField] private List<AssetList> lists = new List<AssetList>();

        private static GameSettings Settings
        {
            get
            {
                Initialize();
                return instance;
            }
        }

        /// <summary>
        /// Loads the settings asset (once).
        /// </summary>
        public static void Initialize()
        {
            if (!instance)
            {
                instance = Resources.Load<GameSettings>(fileName);
                if (!instance)
                {
                    Debug.LogError("No Asset found for " + fileName);
                }
            }
        }

        private static bool IsOn(FeatureSwitch feature)
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? feature.iOS : feature.android;
        }

        public static bool EnableRemoveAds { get { return IsOn(Settings.enableRemoveAds); } }
        public static bool EnableCrossPromotion { get { return IsOn(Settings.enableCrossPromotion); } }
        public static int LevelsForCrossPromotion { get { return Settings.levelsForCrossPromotion; } }
        public static bool EnableRecommendedStats { get { return Settings.enableRecommendedStats; } }
        public static bool RecommendedCostumesVideo { get { return Settings.recommendedCostumesVideo; } }
        public static bool DressUpEnabled { get { return Settings.dressUpEnabled; } }
        public static bool AllowEarlyUnlockLevel { get { return Settings.allowEarlyUnlockLevel; } }
        public static bool SaveParentalGateSuccess { get { return Settings.saveParentalGateSuccess; } }
        public static bool ShowChristmasItems { get { return Settings.seasonEvent == SeasonEvent.Christmas2016; } }
        public static int TryOutCoinPrice { get { return Settings.tryOutCoinPrice; } }
        public static int RewardedVideoCoins { get { return Settings.rewardedVideoCoins; } }
        public static int FacebookButtonCoins { get { return Settings.facebookButtonCoins; } }
        public static float SurpriseChestCostumePropability { get { return Settings.surpriseChestCostumePropability; } }
        public static int SurpriseChestCoinReward { get { return Settings.surpriseChestCoinReward; } }
        public static int FreeChestKeysAmountPerCycle { get { return Settings.freeChestKeysAmountPerCycle; } }
        public static TimeSpan FreeChestKeyCooldown { get { return TimeSpan.FromSeconds(Settings.freeChestKeyCooldown); } }
        public static TimeSpan FreeSpinDuration { get { return TimeSpan.FromSeconds(Settings.freeSpinDuration); } }
        public static TimeSpan CoinModeCooldown { get { return TimeSpan.FromSeconds(Settings.coinModeCooldown); } }
        public static TimeSpan QuestCooldown { get { return TimeSpan.FromSeconds(Settings.questCooldown); } }
        public static List<int> UpgradePrices { get { return Settings.upgradePrices; } }
        public static List<PrizeWheelRewardSlot> PrizeWheelRewardSlots { get { return Settings.prizeWheelRewardSlots; } }
        public static List<RewardedVideoLimits> RewardedVideoLimits { get { return Settings.rewardedVideoLimits; } }

        /// <summary>
        /// The number of star thresholds reached: with thresholds 50, 75, 100 a satisfaction of 80
        /// gives 2 stars.
        /// </summary>
        public static int GetStarsBySatisfaction(float satisfaction)
        {
            return Settings.starSatisfaction.Count(threshold => satisfaction >= threshold);
        }

        /// <summary>
        /// 0 for a star without coins.
        /// </summary>
        public static int GetLevelStarCoins(int star)
        {
            List<int> coins = Settings.levelStarCoins;
            return star >= 0 && star < coins.Count ? coins[star] : 0;
        }

        public static float GetDailySpinCostumeSpeedValue(int day)
        {
            List<float> values = Settings.dailySpinCostumeSpeedValues;
            return values.Count == 0 ? 0f : values[Mathf.Clamp(day - 1, 0, values.Count - 1)];
        }

        /// <summary>
        /// The assets of the named list that are of type T; false (and an empty list) when there
        /// is no such list.
        /// </summary>
        public static bool TryGetList<T>(string name, out List<T> list)
        {
            AssetList found = Settings.lists.Find(l => l.name == name);
            list = found != null ? found.items.OfType<T>().ToList() : new List<T>();
            return found != null;
        }
    }
}
