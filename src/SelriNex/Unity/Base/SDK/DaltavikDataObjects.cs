/*
 * Field-only data holders with no behaviour: shop image entries, promotions with their affected
 * entities, extras, price overrides and game assets, merge-conflict data comparing local and
 * remote player data, game states and metadata, and tiered events with tiers, rewards, progress
 * and claim results. List fields carry no initializer, so they are null until assigned. Only
 * TieredEventsOverview builds its dictionaries at construction.
 */
using System.Collections.Generic;

namespace SelriNex.Unity.Base.SDK
{
    public class DaltavikShopImageEntry
    {
        public string name;
        public string imageUrl;
    }

    public class DaltavikPromotionData
    {
        public int id;
        public string name;
        public int amountPurchased;
        public int maxPurchase;
        public string label;
        public long startDate;
        public long endDate;
        /// <summary>
        /// These four lists are null unless filled in, so readers must check for null before
        /// iterating.
        /// </summary>
        public List<DaltavikPromotionAffectedEntity> affectedEntities;
        public List<DaltavikPromotionExtraEntity> extraEntities;
        public List<DaltavikPromotionPriceOverride> priceOverride;
        public List<DaltavikPromotionGameAsset> gameAssets;
    }

    public class DaltavikPromotionAffectedEntity
    {
        public int id;
        public string type;
    }

    public class DaltavikPromotionExtraEntity
    {
        public int id;
        public string type;
        public int amount;
    }

    public class DaltavikPromotionGameAsset
    {
        public string name;
        public string locale;
        public string position;
        public string type;
        public string value;
    }

    public class DaltavikPromotionPriceOverride
    {
        public int id;
        public string type;
        public int amount;
    }
    
    public class ConflictedPlayerData
    {
        public WalletData wallet;
        public InventoryData inventory;
    }

    public class ConflictedGameState
    {
        public List<ConflictedGameStateObject> gameStates;
    }

    public class ConflictedGameStateObject
    {
        public string access;
        public string data;
    }
    
    public class MetaData
    {
        public long clientTime;
        public int timezoneOffset;
        public string deviceModel;
        public long serverTime;
        public string appVersion;
    }

    /// <summary>
    /// Groups one side of a conflict: wallet and inventory, the stored game states and device or
    /// time metadata.
    /// </summary>
    public class MergeConflictData
    {
        public ConflictedPlayerData playerData;
        public ConflictedGameState gameState;
        public MetaData metaData;
    }

    public class MergeConflict
    {
        /// <summary>
        /// The three choice strings "local", "remote" and "merge"; localData and remoteData hold
        /// the two sides being compared.
        /// </summary>
        public static string Local = "local";
        public static string Remote = "remote";
        public static string Merge = "merge";

        public MergeConflictData localData;
        public MergeConflictData remoteData;
    }
    
    public class TieredEvent
    {
        public int id;
        public string name;
        public string type;
        public long startDate;
        public long endDate;
        public string imageUrl;
        public List<TieredEventTier> tiers;
    }
    
    public class TieredEventTier
    {
        public int id;
        public string name;
        public int entityId;
        public string entityType;
        public int entityTierStart;
        public int entityTierEnd;
        public string imageUrl;
        public List<TieredEventReward> rewards;
        
    }

    public class TieredEventProgress
    {
        public int tieredEventId;
        public int currentTierId;
        public int previousAmount;
        public int currentAmount;
        /// <summary>
        /// Both lists hold plain ints and are null unless assigned.
        /// </summary>
        public List<int> completedTiers;
        public List<int> claimableTiers;
    }
    
    /// <summary>
    /// Adds a url to the inherited progress fields.
    /// </summary>
    public class ShowProgressResponse : TieredEventProgress
    {
        public string url;
    }

    public class TieredEventReward
    {
        public int id;
        public string imageUrl;
        public string type;
        public int amount;
    }
    
    public class TieredEventsOverview
    {
        /// <summary>
        /// Both dictionaries are created at construction, so they start empty rather than null;
        /// TieredEventsResponseData holds the same kinds of data as lists with no initializer.
        /// </summary>
        public Dictionary<int, TieredEvent> tieredEvents = new Dictionary<int, TieredEvent>();
        public Dictionary<int, TieredEventProgress> progress = new Dictionary<int, TieredEventProgress>();

    }
    
    public class TieredEventsResponseData
    {
        public List<TieredEvent> tieredEvents;
        public List<TieredEventProgress> progress;
    }
    
    public class TieredEventTierRewardData
    {
        public int id;
        public List<TieredEventReward> rewards;
    }

    /// <summary>
    /// Extends the progress fields with reward lists grouped per tier id.
    /// </summary>
    public class ClaimRewardData : TieredEventProgress
    {
        public List<TieredEventTierRewardData> tiers;
    }
}
