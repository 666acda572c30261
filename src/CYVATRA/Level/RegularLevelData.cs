using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using elbeRo;
using elbeRo.Attributes;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Localization;
using elbeRo.Platform;
using CYVATRA.Game.Dolphin;
using CYVATRA.GameLogic;
using CYVATRA.Platform.IAP;
using CYVATRA.Score;
using CYVATRA.Shop.Packages.Unlockables;
using CYVATRA.Show;
using CYVATRA.Show.Tricks;
using CYVATRA.ThirdParty;
using CYVATRA.UI.Dialogues;
using CYVATRA.World;
using UnityEngine;
using Application = UnityEngine.Application;

namespace CYVATRA.Level
{
    /// <summary>
    /// A simple levels which does state changes based on a queue of logic items.
    /// </summary>
	public class RegularLevelData : PlayableLevelData
	{
		/// <summary>
		/// The type of the show. Is normally for changing the environment.
		/// </summary>
		[SerializeField]
		[Header("Level Data")]
		private ShowType showType;

		/// <summary>
		/// The tricksets in this level.
		/// </summary>
		[SerializeField]
        [ReorderableList(true, true, true, true)]
        public List<AbstractTrickset> tricksets;

		/// <summary>
		/// The prop sprite.
		/// </summary>
		[SerializeField]
		[Header("UI Data")]
		private SerializedSprite uniquePropSprite;

		/// <summary>
		/// The background sprite.
		/// </summary>
		[SerializeField]
		private SerializedSprite backgroundSprite;

        /// <summary>
        /// Cached world.
        /// </summary>
        private LevelWorld cachedWorld;

        /// <summary>
        /// The audience time bonus.
        /// </summary>
        [SerializeField]
        private float audienceTimeBonus = 5;

        /// <summary>
        /// The audience satisfaction.
        /// </summary>
        [SerializeField]
        private int audienceSatisfaction = 65;

		/// <summary>
		/// Recommended level speed.
		/// </summary>
		[SerializeField]
		[Header("Recommended Values")]
		private float recommendedSpeed = 0.1f;
		
		/// <summary>
		/// Recommended level airtime.
		/// </summary>
		[SerializeField]
		private float recommendedAirtime = 0.1f;

#region Abstract implementations
		public override string Scene
		{
			get
			{
				return "FreeShow";
			}
		}
		
		public override GameObject ArenaPrefab
		{
			get
			{
				return World.GetArenaByType(ShowType).arenaPrefab;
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
				string result = ShowType == ShowType.EventShow ? Localizer.Get("EventShow") : Localizer.Get("NormalShow");
				// Replaces the {LEVELNUMBER} token in the localized text with the number in the
				// world plus a dot, for example "3.".
				result = result.Substitute(new Dictionary<string, string>(){{"{LEVELNUMBER}", World.GetLevelNumber(this) + "."}});
				return result;
			}
		}
		
		public override bool IsUnlocked
		{
			get
			{
                // Initially owned levels are always unlocked; otherwise local and cloud values
                // merge with OR, so an unlock on either side wins.
                return UnlockType == UnlockType.InitiallyOwned || CloudSave.GetBool(@"LevelUnlocked" + LevelId, (local, cloud) => local || cloud, false);
			}
			set
			{
                // The OR merge means setting false cannot undo an unlock already stored in the
                // cloud.
                CloudSave.SetBool(@"LevelUnlocked" + LevelId, value, (target, cloud) => target || cloud);
                if(!value)
				{
					IsPendingUnlock = false;
				}
			}
		}
		
		public override bool CountForWorldIndex
		{
			get
			{
				return true;
			}
		}
		
		public override SerializedSprite BackgroundSprite
		{
			get
			{
				return backgroundSprite;
			}
		}
		
		public override SerializedSprite IconSprite
		{
			get
			{
				return uniquePropSprite;
			}
		}
		
		public override elbeRo.Audio.AudioObject BackgroundMusic
		{
			get
			{
				return World.GetArenaByType(ShowType).music;
			}
		}
		
		public override float AudienceTimeBonus
		{
			get
			{
                float result = audienceTimeBonus;

                string config = string.Empty;
                if(World.IsBonusWorld)
                {
                     // Bonus world ids are shifted by 89 for the config key, so world 90 reads
                     // cooldown_bonus_1.
                     config = SpilCYVATRA.Instance.GetConfig("cooldown_bonus_" + (World.WorldId - 89));
                }
                else
                {
                     config = SpilCYVATRA.Instance.GetConfig("cooldown_world_" + World.WorldId);
                }

                // An empty or missing remote value falls back to the serialized bonus, 5 by
                // default.
                if (config == string.Empty || config == null)
                {
                    config = audienceTimeBonus.ToString(CultureInfo.InvariantCulture);
                }

                // The value is parsed with the invariant culture; a non-numeric remote value falls
                // back to the serialized bonus.
                if (!float.TryParse(config, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    result = audienceTimeBonus;
                }
				return result;
			}
		}

        public override int AudienceSatisfaction
        {
            get
            {
                return audienceSatisfaction;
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
		
		public override int WonStars
		{
			get
			{
				// Stars are merged with Mathf.Max, so the stored count never drops when a worse
				// result is saved.
				return CloudSave.GetInt(@"LevelStars" + LevelId, Mathf.Max, 0);
			}
			set
			{
                CloudSave.SetInt(@"LevelStars" + LevelId, value, Mathf.Max);
			}
		}
        #endregion

        public override bool IsEligibleForQuests
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the world of the level.
        /// </summary>
        public LevelWorld World
		{
			get
			{
				// The world is looked up once and kept; a level moved to another world afterwards
				// still reports the cached one.
				if(cachedWorld == null)
				{
					cachedWorld = WorldManager.GetWorldFromLevel(this);
				}
				return cachedWorld;
			}
		}
		
		/// <summary>
		/// <b>True</b> if this level can be unlocked early, <b>false</b> otherwise.
		/// </summary>
		public bool EarlyUnlockAvailable
		{
			get
			{
				if(GameSettings.AllowEarlyUnlockLevel)
				{
					AbstractLevelData previousLevel = World.GetLevelByID(LevelId - 1);
					// Early unlock needs a preceding level in the same world whose id is above 1
					// and which is already unlocked.
					if(previousLevel && previousLevel.LevelId > 1)
					{
						return !IsUnlocked && !IsPendingUnlock && this != previousLevel && previousLevel.IsUnlocked;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets or sets the number tryouts of this level.
		/// </summary>
		public int NumTries
		{
            get
            {
                // Try counts use local player prefs only and are not synced through the cloud
                // save.
                return PlayerPrefsManager.GetInt(@"LevelTries" + LevelId);
            }
            set
            {
                PlayerPrefsManager.SetInt(@"LevelTries" + LevelId, value);
            }
		}

		/// <summary>
		/// Recommended level speed.
		/// </summary>
		public float RecommendedSpeed
		{
			get
			{
				return recommendedSpeed;
			}
		}
		
		/// <summary>
		/// Recommended level airtime.
		/// </summary>
		public float RecommendedAirtime
		{
			get
			{
				return recommendedAirtime;
			}
		}

        /// <summary>
        /// Gets the index in the level world.
        /// </summary>
        public int IndexInWorld
        {
            get
            {
                return World.GetLevelNumber(this);
            }
        }

        public override bool IsLastLevel
        {
            get
            {
                // True when this level is its world's last level, matched by LevelId.
                return World.LastLevel.LevelId == LevelId;
            }
        }

		/// <summary>
		/// Unlocks this LevelData by payed package if this LevelData use Payment unlock
		/// </summary>
		/// <param name="restored"><c>true</c> if the package was restored; otherwise, <c>false</c>.</param>
		public override void UnlockByPackage(bool restored)
		{}

        public override PlayableLevelController GetController()
        {
            return new RegularLevelController(this);
        }
	}
}
