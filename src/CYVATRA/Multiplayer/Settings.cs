/*
 * Holds the multiplayer tuning values in one ScriptableObject asset, loaded on first use from a
 * Resources file named MultiplayerSettings. Every static property reads its value through
 * Instance, so callers never hold a reference to the asset. If the asset cannot be loaded,
 * Instance stays null and those reads throw.
 */
using CYVATRA.Game.Costumes;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
    [AddComponentMenu("CYVATRA/Multiplayer/Settings")]
    public class Settings : ScriptableObject
    {
        /// <summary>
        /// Cached asset, filled lazily by Instance.
        /// </summary>
        private static Settings instance;

        [HeaderAttribute("General Settings")]
        [SerializeField]
        private int version = 1;

        [SerializeField]
        private int tricksetTime = 30;

        [SerializeField]
        [HeaderAttribute("Ghost Recording Settings")]
        private float recordInterval = 0.25f;

        [SerializeField]
        private bool prepareTricksets = true;

        [SerializeField]
        private int matchReward = 500;

        [SerializeField]
        private float bounceForce = 50f;

        [SerializeField]
        private bool ghostCollision = false;

        [SerializeField]
        private EquipableItem defaultGhostTrail = null;

        [HeaderAttribute("Effects")]
        [SerializeField]
        private GameObject playerTeleportTrailFX = null;

        [SerializeField]
        private GameObject playerTeleportStartFX = null;

        [SerializeField]
        private GameObject playerTeleportFinishFX = null;

        [elbeRo.Attributes.HideIf("prepareTricksets", false)]
        [SerializeField]
        private float delayTricksetStart = 1f;

        [SerializeField]
        private bool randomTricksetOrder = true;

        [SerializeField]
        private bool showGhostCombo = false;

 
        // Properties
        public static Settings Instance
        {
             get
             {
                // Uses Unity's object truth test, so an asset that has been destroyed also counts
                // as missing and is loaded again.
                if(!instance)
                {
                    instance = Resources.Load<Settings>("MultiplayerSettings");
                }

                return instance;
            }
        }


        public static int Version { get { return Instance.version; } }

        public static int TricksetTime { get { return Instance.tricksetTime; } }

        public static float RecordInterval { get { return Instance.recordInterval; } }

        public static float DelayTricksetStart { get { return Instance.delayTricksetStart; } }

        public static GameObject PlayerTeleportTrailFX { get { return Instance.playerTeleportTrailFX; } }

        public static GameObject PlayerTeleportStartFX { get { return Instance.playerTeleportStartFX; } }

        public static GameObject PlayerTeleportFinishFX { get { return Instance.playerTeleportFinishFX; } }

        public static bool PrepareTricksets { get { return Instance.prepareTricksets; } }

        public static bool RandomTricksetOrder { get { return Instance.randomTricksetOrder; } }

        /// <summary>
        /// The only writable setting: the setter changes the loaded asset's field, so every later
        /// read of ShowGhostCombo sees the new value while the asset stays loaded.
        /// </summary>
        public static bool ShowGhostCombo { get { return Instance.showGhostCombo; } set { Instance.showGhostCombo = value; } }

        /// <summary>
        /// Coins for a win; Utilities.GetMatchCoinReward halves this for a draw and gives nothing
        /// for a loss.
        /// </summary>
        public static int MatchReward { get { return Instance.matchReward; } }

        public static float BounceForce { get { return Instance.bounceForce; } }

        public static bool GhostCollision { get { return Instance.ghostCollision; } }

        public static EquipableItem DefaultGhostTrail { get { return Instance.defaultGhostTrail; } }
    }
}
