/*
 * Describes a coin-mode level. Show type, tricksets and audience tuning come from serialized
 * fields. Arena, music and scene are borrowed from a regular level the player has unlocked. Unlock
 * state follows CoinMode.IsUnlocked. Stars, retry, world-index counting, title and sprites are
 * fixed to zero, false, empty or null.
 */
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Utilities;
using CYVATRA.CoinMode.UI;
using CYVATRA.Level;
using CYVATRA.Show.Tricks;
using CYVATRA.UI.World;
using CYVATRA.World;
using UnityEngine;

namespace CYVATRA.CoinMode
{
    public class CoinModeLevelData : PlayableLevelData
    {
        [SerializeField]
        private ShowType showType;
        [SerializeField, ReorderableList(true, true, true, true)]
        private List<AbstractTrickset> tricksets;
        /// <summary>
        /// Defaults of a 5 time bonus and 65 satisfaction apply unless set in the inspector.
        /// </summary>
        [SerializeField]
        private float audienceTimeBonus = 5;
        [SerializeField]
        private int audienceSatisfaction = 65;


        /// <summary>
        /// The setter is ignored; the level is unlocked exactly when coin mode is.
        /// </summary>
        public override bool IsUnlocked
        {
            get
            {
                return CoinMode.IsUnlocked;
            }
            set
            {
            }
        }

        public override bool IsVisible
        {
            get
            {
                return true;
            }
        }

        public override GameObject ArenaPrefab
        {
            get
            {
                var lastRegularLevel = GetEligibleLevel();
                // The negated object test returns null when no eligible regular level is found.
                return !lastRegularLevel ? null : lastRegularLevel.ArenaPrefab;
            }
        }

        public override AudioObject BackgroundMusic
        {
            get
            {
                var lastRegularLevel = GetEligibleLevel();
                return !lastRegularLevel ? null : lastRegularLevel.BackgroundMusic;
            }
        }

        public override bool CanRetry
        {
            get
            {
                return false;
            }
        }

        public override bool CountForWorldIndex
        {
            get
            {
                return false;
            }
        }

        public override SerializedSprite BackgroundSprite
        {
            get
            {
                return null;
            }
        }

        public override SerializedSprite IconSprite
        {
            get
            {
                return null;
            }
        }

        public override string Scene
        {
            get
            {
                var lastRegularLevel = GetEligibleLevel();
                return !lastRegularLevel ? null : lastRegularLevel.Scene;
            }
        }

        public override ShowType ShowType
        {
            get
            {
                return showType;
            }
        }

        public override string Title
        {
            get
            {
                return string.Empty;
            }
        }


        public override int AudienceSatisfaction
        {
            get
            {
                return audienceSatisfaction;
            }
        }

        public override float AudienceTimeBonus
        {
            get
            {
                return audienceTimeBonus;
            }
        }

        public override List<AbstractTrickset> Tricksets
        {
            get
            {
                return tricksets;
            }
            set
            {
                tricksets = value;
            }
        }

        /// <summary>
        /// Always reports zero stars and discards writes.
        /// </summary>
        public override int WonStars
        {
            get
            {
                return 0;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Package unlocks have no effect because unlock state comes from CoinMode.
        /// </summary>
        public override void UnlockByPackage(bool restored)
        {
            // nothing
        }

        public override PlayableLevelController GetController()
        {
            // The coin controller disables retry and pays the score out as coins.
            return new CoinModeLevelController(this);
        }

        /// <summary>
        /// Picks the regular level whose arena, music and scene this coin level reuses.
        /// </summary>
        private RegularLevelData GetEligibleLevel()
        {
            var world = WorldManager.CurrentWorld as LevelWorld;

            if (world == null)
            {
                // Falls back to the first unlocked LevelWorld in world order when the current
                // world is not a LevelWorld.
                world = WorldManager.OrderedWorlds.FindFirstOrDefault(w => w is LevelWorld && w.IsUnlocked) as LevelWorld;
            }

            // Takes the first unlocked RegularLevelData in that world's list, or null when none
            // qualifies.
            return world.LevelDataList.FindFirstOrDefault(l => l is RegularLevelData && l.IsUnlocked) as RegularLevelData;
        }
    }
}
