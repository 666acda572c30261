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
    public class ObstacleTrickset :  AbstractTrickset
    {
        [SerializeField] private List<TricksetElement> trickPrefabs = new List<TricksetElement>();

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

        public override List<TricksetElement> TrickPrefabs
        {
            get
            {
                return trickPrefabs;
            }
            set
            {
                trickPrefabs = value;
            }
        }

        public override AbstractTricksetRuntime GetRuntime()
        {
            return new ObstacleTricksetRuntime(this);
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
                if (entry.Key >= largestKey )
                {
                    largestKey = entry.Key;
                }
            }
            return bonusList[largestKey];
        }

        private static Dictionary<float, AudienceBonusData> bonusList = new Dictionary<float, AudienceBonusData>()
        {
            { 5.0f,  new AudienceBonusData("Perfect", 10) },
            { 8.0f,  new AudienceBonusData("Spectacular", 8) },
            { 10.0f, new AudienceBonusData("Fantastic", 6) },
            { 11.0f, new AudienceBonusData("Awesome", 4) },
            { 12.0f, new AudienceBonusData("GoodWork", 2) },
            { 13.0f, new AudienceBonusData("Nice", 1) },
            { 14.0f, new AudienceBonusData("AudienceLeft", -1) },
            { 15.0f, new AudienceBonusData("AudienceLeft", -2) },
            { 16.0f, new AudienceBonusData("AudienceLeft", -4) },
            { 18.0f, new AudienceBonusData("AudienceLeft", -6) },
            { 20.0f, new AudienceBonusData("AudienceLeft", -8) },
            { 25.0f, new AudienceBonusData("AudienceLeft", -10) },
        };
    }
}
