/*
 * Exposes a shop costume's inspector-set data through read-only properties and plugs it into the
 * prize and preview interfaces. Ownership lives in CloudSave under "HasCostume" plus the id. The
 * recommended-costume flag lives in the player prefs instead. Winning a costume and unlocking it
 * by package both go through CostumeManager.BuyCostume, the same path a purchase takes.
 */
using elbeRo.Attributes;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Localization;
using elbeRo.Platform;
using CYVATRA.Events.Costumes;
using CYVATRA.Shop;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.Game.Costumes
{
    /// <summary>
    /// A costume of the shop: its id, skills, looks and the dolphin prefab worn in the show.
    /// Owning it is one cloud-saved flag that can only go from false to true.
    /// </summary>
    public class CostumeItem : AbstractPrizeItem, IPreviewItem
    {
        /// <summary>
        /// Both save keys are built from this id, so changing it loses the saved ownership and
        /// recommended flag for the costume.
        /// </summary>
        [SerializeField]
        private int costumeId;

        [SerializeField]
        [LocalizedString]
        private string costumeName;

        [SerializeField]
        private DolphinCostume costumePrefab;

        [SerializeField]
        private GameObject shopPreviewPrefab;

        [SerializeField]
        private SerializedSprite previewImage;

        [SerializeField]
        private float speed = 1f;

        [SerializeField]
        private float airTime = 1f;

        [SerializeField]
        private EquipableItem defaultTrail;

        [SerializeField]
        private bool emitInAir;

        [SerializeField]
        private bool showSparkles;

        [SerializeField]
        private Vector3 polaroidOffset = Vector3.zero;

        public int CostumeId { get { return costumeId; } }

        /// <summary>
        /// Localizer.Get runs on every read; nothing is cached here.
        /// </summary>
        public string CostumeName { get { return Localizer.Get(costumeName); } }

        public DolphinCostume CostumePrefab { get { return costumePrefab; } }

        public SerializedSprite PreviewImage { get { return previewImage; } }

        public float Speed { get { return speed; } }

        public float AirTime { get { return airTime; } }

        public EquipableItem DefaultTrail { get { return defaultTrail; } }

        public bool EmitInAir { get { return emitInAir; } }

        public bool ShowSparkles { get { return showSparkles; } }

        public Vector3 PolaroidOffset { get { return polaroidOffset; } }

        /// <summary>
        /// Another name for the base class's CoinPrice.
        /// </summary>
        public int Price { get { return CoinPrice; } }

        /// <summary>
        /// Checks only the coin balance, not whether the costume is already owned.
        /// </summary>
        public bool CanAfford { get { return LocalPlayer.HasEnoughCredits(CoinPrice, MoneyType.Coin); } }

        public bool UnlockViaVideo { get { return UnlockedByVideo; } }

        public bool UnlockViaIAP { get { return UnlockedByIAP; } }

        public override PrizeRewardType RewardType { get { return PrizeRewardType.Costume; } }

        public override SerializedSprite PrizeIcon { get { return previewImage; } }

        public override string DisplayName { get { return CostumeName; } }

        /// <summary>
        /// True only when a preview prefab is assigned.
        /// </summary>
        public bool AllowPreview { get { return shopPreviewPrefab != null; } }

        public GameObject ShopPreviewPrefab { get { return shopPreviewPrefab; } }

        /// <summary>
        /// Initially owned costumes are always owned; otherwise local and cloud flags merge by OR.
        /// </summary>
        public override bool IsUnlocked
        {
            // InitiallyOwned short-circuits, so CloudSave is not read for it. For id 7 the key is
            // "HasCostume7", and local true with cloud false reads as true.
            get { return UnlockType == UnlockType.InitiallyOwned || CloudSave.GetBool("HasCostume" + costumeId, (local, cloud) => local || cloud, false); }
            // The merge (target, cloud) => target || cloud means that writing false while the
            // cloud holds true still leaves true.
            set { CloudSave.SetBool("HasCostume" + costumeId, value, (target, cloud) => target || cloud); }
        }

        public bool WasShownAsRecommendedCostume
        {
            // Uses PlayerPrefsManager rather than CloudSave, so this flag stays on the device.
            get { return PlayerPrefsManager.GetBool("Costume.Recommended." + costumeId, false); }
            set { PlayerPrefsManager.SetBool("Costume.Recommended." + costumeId, value); }
        }

        /// <summary>
        /// Won costumes are owned at once and announced like bought ones.
        /// </summary>
        public override void UnlockPrizeItem(int amount)
        {
            // amount is ignored; a costume is either owned or not.
            CostumeManager.BuyCostume(this);
        }

        public override void UnlockByPackage(bool restored)
        {
            // restored is ignored; a restore takes the same path as a first unlock.
            CostumeManager.BuyCostume(this);
        }
    }
}
