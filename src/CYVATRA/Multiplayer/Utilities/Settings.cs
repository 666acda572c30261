/*
 * Multiplayer configuration stored as a settings asset: private serialized fields are edited in
 * the Inspector and read through static properties on AbstractSettingsAsset's Instance, so callers
 * never hold a reference to the asset. The reward tables, league icons and localization strings
 * feed the reward, icon and league-text helpers in MultiplayerUtilities. Those helpers also fill
 * the daily level template with tricksets. The values are fixed by the asset, apart from
 * ShowGhostCombo, which also has a setter.
 */
using UnityEngine;
using System.Collections.Generic;
using elbeRo.Legacy.NGUIExtensions.Base;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Game.Costumes;
using CYVATRA.Show;
using CYVATRA.GameLogic;
using elbeRo.Platform;
using elbeRo.Attributes;

namespace CYVATRA.Multiplayer.Utilities
{
    [AddComponentMenu("CYVATRA/Multiplayer/Settings")]
	public class Settings : AbstractSettingsAsset<Settings>
    {
        /// <summary>
        /// Pairs a level with its ghost as a raw TextAsset, the form that LoadGhostData(TextAsset)
        /// deserializes.
        /// </summary>
        [System.Serializable]
        public struct PlacementMatchSettings
        {
            public MultiplayerLevelData level;
            public TextAsset ghostData;
        }

        /// <summary>
        /// One reward array per league, found by the first mapping with a matching league. For
        /// MatchRewards only rewards[0] is read; for MatchBonusRewards the array is indexed by
        /// rank, clamped to its length.
        /// </summary>
        [System.Serializable]
        public struct RewardMapping
        {
            public LeagueType league;
            public int[] rewards;
        }

        /// <summary>
        /// Returns the template held by the asset itself; the level builders in
        /// MultiplayerUtilities clear and refill the Tricksets of that very object.
        /// </summary>
        public static MultiplayerLevelData DailyLevelDataTemplate { get { return Instance.dailyLevelDataTemplate; } }
        public static GhostRecordingLevelData GhostRecordingLevel { get { return Instance.ghostRecordingLevel; } }
        public static ShowSettings GhostRecordingShowSettings { get { return Instance.ghostRecordingShowSettings; } }
        public static int TricksetTime { get { return Instance.tricksetTime; } }
        public static float RecordInterval { get { return Instance.recordInterval; } }
        public static float DelayTricksetStart { get { return Instance.delayTricksetStart; } }
        public static GameObject PlayerTeleportTrailFX { get { return Instance.playerTeleportTrailFX; } }
        public static GameObject PlayerTeleportStartFX { get { return Instance.playerTeleportStartFX; } }
        public static GameObject PlayerTeleportFinishFX { get { return Instance.playerTeleportFinishFX; } }
        public static bool PrepareTricksets { get { return Instance.prepareTricksets; } }
        public static bool RandomTricksetOrder { get { return Instance.randomTricksetOrder; } }
        /// <summary>
        /// The only property with a setter; writing it changes the value on the shared Instance for
        /// every reader.
        /// </summary>
        public static bool ShowGhostCombo { get { return Instance.showGhostCombo; } set { Instance.showGhostCombo = value; } }
        public static float BounceForce { get { return Instance.bounceForce; } }
        public static bool GhostCollision { get { return Instance.ghostCollision; } }
        public static EquipableItem DefaultGhostTrail { get { return Instance.defaultGhostTrail; } }

        /// <summary>
        /// With useCustomServer set, the serialized serverURL is returned unchanged; otherwise the
        /// URL is read from RuntimePlayerSettings under leaderboardServer, with string.Empty passed
        /// as the fallback.
        /// </summary>
        public static string ServerURL
        {
            get
            {
                if (Instance.useCustomServer)
                {
                    return Instance.serverURL;
                }
                else
                {
                    return RuntimePlayerSettings.Get("leaderboardServer", string.Empty);
                }
            }
        }

        /// <summary>
        /// PlacementMatchSettings is a struct, so each read returns a copy, and assigning its
        /// fields does not change the asset.
        /// </summary>
        public static PlacementMatchSettings PlacementMatch { get { return Instance.placementMatch; } }        

        public static string ValidateVersionLoca { get { return Instance.validateVersionLoca; } }
        public static string ConnectingLoca { get { return Instance.connectingLoca; } }
        public static string ConnectionErrorLoca { get { return Instance.connectionErrorLoca; } }
        public static string InvalidVersionLoca { get { return Instance.invalidVersionLoca; } }
        /// <summary>
        /// GetLocalizedLeague passes these to Localizer.Get; the four league strings have no
        /// default here and take their values from the asset.
        /// </summary>
        public static string BronzeLeagueLoca { get { return Instance.bronzeLeagueLoca; } }
        public static string SilverLeagueLoca { get { return Instance.silverLeagueLoca; } }
        public static string GoldLeagueLoca { get { return Instance.goldLeagueLoca; } }
        public static string NoLeagueLoca { get { return Instance.noLeagueLoca; } }

        /// <summary>
        /// Returned by GetLeagueIcon; BronzeIcon also serves as the fallback for None and unknown
        /// leagues.
        /// </summary>
        public static SerializedSprite BronzeIcon { get { return Instance.bronzeIcon; } }
        public static SerializedSprite SilverIcon { get { return Instance.silverIcon; } }

        public static SerializedSprite GoldIcon { get { return Instance.goldIcon; } }
        /// <summary>
        /// Chosen by GetBonusRewardIcon for the zero-based ranks 0 to 2; BonusIconOther covers
        /// every other rank.
        /// </summary>
        public static SerializedSprite BonusIcon1st { get { return Instance.bonusIcon1st; } }
        public static SerializedSprite BonusIcon2nd { get { return Instance.bonusIcon2nd; } }

        public static SerializedSprite BonusIcon3rd { get { return Instance.bonusIcon3rd; } }
        public static SerializedSprite BonusIconOther { get { return Instance.bonusIconOther; } }

        /// <summary>
        /// Lookups take the first entry per league in list order, and GetMatchReward called without
        /// a league reads the entry for LeagueType.None.
        /// </summary>
        public static List<RewardMapping> MatchRewards { get { return Instance.matchRewards; } }
        public static List<RewardMapping> MatchBonusRewards { get { return Instance.matchBonusRewards; } }

        public static bool SaveGhostRecordings { get { return Instance.saveGhostRecordings; } }

        public static string UpdateVersionLoca { get { return Instance.updateVersionLoca; } }

        /// <summary>
        /// Only ServerURL reads this flag; serverURL below is ignored while it is false.
        /// </summary>
        [SerializeField, Tooltip("Use a custom server URL while inside the editor?"), Header("General Settings")]
        private bool useCustomServer;
        [SerializeField, Tooltip("Custom URL that will only be used inside Editor."), HideIf("useCustomServer", false)]
        private string serverURL;

        [SerializeField, Header("Level Settings"), Tooltip("Link to level asset used as template to create daily level")]
        private MultiplayerLevelData dailyLevelDataTemplate;

        [SerializeField, Header("Ghost Recording Settings")]
        private GhostRecordingLevelData ghostRecordingLevel;
        [SerializeField]
        private ShowSettings ghostRecordingShowSettings;
		/// <summary>
		/// Field initializers such as 30 here only seed a newly created asset; after that the
		/// serialized values of the asset take over.
		/// </summary>
		[SerializeField, Header("Trickset Settings")]
		private int tricksetTime = 30;

        [SerializeField, Header("Effects")]
        private GameObject playerTeleportTrailFX;
        [SerializeField]
        private GameObject playerTeleportStartFX;
        [SerializeField]
        private GameObject playerTeleportFinishFX;
        [SerializeField]
        private bool showGhostCombo = false;

        /// <summary>
        /// Every array needs at least one value for its league, since GetMatchReward reads index 0
        /// and GetBonusAmount clamps an index into the array.
        /// </summary>
        [SerializeField, Header("Rewards")]
        private List<RewardMapping> matchRewards;
        [SerializeField]
        private List<RewardMapping> matchBonusRewards;

        [SerializeField, Tooltip("Whether to save recorded ghost data to a file or not.")]
        private bool saveGhostRecordings;
        [SerializeField, Header("Ghost Settings"), Tooltip("The time between 2 points while recording a ghost path.")]
        private float recordInterval = 0.25f;
        [SerializeField]
        private bool prepareTricksets = true;
        [SerializeField, HideIf("prepareTricksets", false)]
        private float delayTricksetStart = 1f;
        [SerializeField]
        private bool randomTricksetOrder = true;
        [SerializeField, HideIf("ghostCollision", false)]
        private float bounceForce = 50f;
        [SerializeField, Tooltip("Whether the ghost can collide with the player.")]
        private bool ghostCollision;
        [SerializeField]
        private EquipableItem defaultGhostTrail;
        [SerializeField, Header("Placement Match")]
        private PlacementMatchSettings placementMatch;
        [SerializeField, Header("Icons")]
        private SerializedSprite bronzeIcon;
        [SerializeField]
        private SerializedSprite silverIcon;
        [SerializeField]
        private SerializedSprite goldIcon;
        [SerializeField]
        private SerializedSprite bonusIcon1st;
        [SerializeField]
        private SerializedSprite bonusIcon2nd;
        [SerializeField]
        private SerializedSprite bonusIcon3rd;
        [SerializeField]
        private SerializedSprite bonusIconOther;

        [SerializeField, Header("Localization")]
        [LocalizedString]
        private string validateVersionLoca = "Validating version...";        

        [SerializeField, LocalizedString]
        private string invalidVersionLoca = "Game version invalid, need to update to: ";

        [SerializeField, LocalizedString]
        private string connectingLoca = "Multiplayer.Connecting";

        [SerializeField, LocalizedString]
        private string connectionErrorLoca = "Connection error, please try again";

        [SerializeField, LocalizedString]
        private string bronzeLeagueLoca;
        [SerializeField, LocalizedString]
        private string silverLeagueLoca;
        [SerializeField, LocalizedString]
        private string goldLeagueLoca;
        [SerializeField, LocalizedString]
        private string noLeagueLoca;

        [SerializeField, LocalizedString]
        private string updateVersionLoca;
    }
}
