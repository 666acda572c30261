using elbeRo.Database;
using elbeRo.General;
using elbeRo.Localization;
using CYVATRA.Database;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace CYVATRA.Show.Tricks
{
    public sealed class GMGTrickset : AbstractTrickset
    {
        /// <summary>
        /// Path to save this trickset
        /// </summary>
        public static string GetSavePath
        {
            get
            {
                string path = Path.Combine(Application.dataPath, "Game");
                path = Path.Combine(path, "Prefabs");
                path = Path.Combine(path, "Tricksets");
                return path;
            }
        }

        public override bool IsDolphinInputAllowed => false;

        public override List<TricksetElement> TrickPrefabs
        {
            get { return null; }
            set { }
        }

        [SerializeField]
        private GameObject gmgPrefab;

        public GameObject GmgPrefab
        {
            get { return gmgPrefab; }
            private set { gmgPrefab = value; }
        }

        [SerializeField]
        private Gesture[] gestures;

        public Gesture[] Gestures
        {
            get { return gestures; }
            private set { gestures = value; }
        }

        [SerializeField]
        private bool shuffle = false;

        public bool Shuffle
        {
            get { return shuffle; }
            private set { shuffle = value; }
        }

        [SerializeField]
        private bool showTutorial = false;

        public bool ShowTutorial
        {
            get { return showTutorial; }
            private set { showTutorial = value; }
        }

        public override AbstractTricksetRuntime GetRuntime()
        {
            return new GMGTricksetRuntime(this);
        }

        public override AudienceBonusData GetAudienceBonus(float time)
        {
            foreach (var entry in bonusList)
            {
                if (time <= entry.Key)
                {
                    return entry.Value;
                }
            }

            float largestKey = 0;
            foreach (var entry in bonusList)
            {
                if (entry.Key >= largestKey)
                {
                    largestKey = entry.Key;
                }
            }
            return bonusList[largestKey];
        }

        private static Dictionary<float, AudienceBonusData> bonusList = new Dictionary<float, AudienceBonusData>()
        {
            { 4.0f, new AudienceBonusData("Perfect", 10) },
            { 5.0f, new AudienceBonusData("Spectacular", 8) },
            { 6.0f, new AudienceBonusData("Fantastic", 6) },
            { 6.5f, new AudienceBonusData("Awesome", 4) },
            { 7.0f, new AudienceBonusData("GoodWork", 2) },
            { 7.5f, new AudienceBonusData("AudienceLeft", -2) },
            { 8.0f, new AudienceBonusData("AudienceLeft", -4) },
            { 8.5f, new AudienceBonusData("AudienceLeft", -8) },
            { 9.0f, new AudienceBonusData("AudienceLeft", -12) },
            { 9.5f, new AudienceBonusData("AudienceLeft", -16) },
            { 10.0f, new AudienceBonusData("AudienceLeft", -20) },
        };
    }
}
