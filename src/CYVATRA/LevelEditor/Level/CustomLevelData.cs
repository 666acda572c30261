/*
 * Holds the data of a player-built level. Tricksets and audience tuning are serialized, while show
 * type, arena prefab and music live only at runtime and are set through FillData. Scene, title and
 * sprites are fixed overrides. AudienceTimeBonus lets a remote config value replace the serialized
 * default. WonStars reads and writes a score keyed by the id of Utilities.LastLevelLoaded, not by
 * this object. GetController wraps the data in a new CustomLevelController.
 */
using System.Collections.Generic;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Singleton;
using CYVATRA.Level;
using CYVATRA.Show.Tricks;
using UnityEngine;
using elbeRo.Audio;

namespace CYVATRA.LevelEditor.Level
{
    public class CustomLevelData : PlayableLevelData
    {
        [SerializeField]
        private List<AbstractTrickset> tricksets;
        [SerializeField]
        private int audienceSatisfaction = 64;
        [SerializeField]
        private float audienceTimeBonus = 5;

        /// <summary>
        /// These three fields are not serialized, so they stay null or default until FillData runs.
        /// </summary>
        private ShowType showType;
        private GameObject arenaPrefab;
        private AudioObject backgroundMusic;

        public CustomLevelData()
        {
        }

        public override GameObject ArenaPrefab
        {
            get { return arenaPrefab; }
        }

        public override ShowType ShowType
        {
            get { return showType; }
        }

        public override AudioObject BackgroundMusic
        {
            get { return backgroundMusic; }
        }

        public bool IsOwnedByPlayer
        {
            get;
            set;
        }

		public override string Scene
		{
			get { return "FreeShow"; }
		}

		public override string Title
		{
			get { return string.Empty; }
		}

        public override SerializedSprite IconSprite
        {
            get { return null; }
        }

        public override SerializedSprite BackgroundSprite
        {
            get { return null; }
        }

        public override List<AbstractTrickset> Tricksets
        {
            get { return tricksets; }
            set { tricksets = value; }
        }

        public override int AudienceSatisfaction
        {
            get { return audienceSatisfaction; }
        }

        public override float AudienceTimeBonus
        {
            get
            {
                float value = audienceTimeBonus;
                // The config is read again on every get, so a changed remote value takes effect on
                // the next read.
                string configValue = ThirdParty.DaltavikCYVATRA.Instance.GetConfig("cooldown_level_editor");

                // A missing or empty value is swapped for the serialized bonus as invariant text,
                // so the single parse below serves both paths. Example: no config gives "5", which
                // parses back to 5; a config of "7.5" gives 7.5.
                if (configValue == string.Empty || configValue == null)
                {
                    configValue = audienceTimeBonus.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                // The value is parsed with the invariant culture; a non-numeric remote value falls
                // back to the serialized bonus.
                if (!float.TryParse(configValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    value = audienceTimeBonus;
                }
                return value;
            }
        }

        public override int WonStars
        {
            get
            {
                // Stays 0 when no level has been loaded.
                int mCustomScore = 0;
                SaveData mData = Utilities.LastLevelLoaded;
                if (mData != null)
                {
                    mCustomScore = Utilities.GetScore(mData.Id);
                }
                return mCustomScore;
            }
            set
            {
                // With no loaded level the setter does nothing.
                SaveData mData = Utilities.LastLevelLoaded;

                if (mData != null)
                {
                    // The key is the last loaded save's Id, so the score lands on whichever level
                    // was loaded last.
                    Utilities.AddScore(new KeyValuePair<string, int>(mData.Id, value));
                }
            }
        }

        public override void UnlockByPackage(bool restored)
        {
        }

        /// <summary>
        /// All four values are replaced together; call this before the level is played so the
        /// runtime-only getters return real values.
        /// </summary>
        public void FillData(ShowType type, GameObject arena, List<AbstractTrickset> tricksets, AudioObject music)
        {
            showType = type;
            arenaPrefab = arena;
            // The caller's list is kept by reference, so later changes to it show up in Tricksets
            // and in any controller built afterwards.
            this.tricksets = tricksets;
            backgroundMusic = music;
        }

        public override PlayableLevelController GetController()
        {
            // Each call gives a new controller with all trickset flags cleared.
            return new CustomLevelController(this);
        }
    }
}
