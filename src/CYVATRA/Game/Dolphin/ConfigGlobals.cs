/*
 * Tunable control values. Defaults are loaded once from an asset list into a static dictionary,
 * and a player-prefs float under the key's pref name overrides them. Reads call Init lazily.
 * Writes go only to the player prefs and raise the change event; the defaults stay untouched.
 */
using System;
using System.Collections.Generic;
using elbeRo.EventSystems;
using CYVATRA.Events;
using UnityEngine;

namespace CYVATRA.Game.Dolphin
{
    /// <summary>
    /// The control globals: defaults from the asset Resources/ConfigGlobals, changed values kept in
    /// the player prefs ("ConfigGlobals.Key"). A change is announced with a GlobalsChangedEvent.
    /// </summary>
    public class ConfigGlobals : ScriptableObject
    {
        [Serializable]
        public struct Entry
        {
            public ControlGlobals key;
            public float value;
        }

        [SerializeField]
        private List<Entry> values = new List<Entry>();

        /// <summary>
        /// Null until Init runs; shared by every caller.
        /// </summary>
        private static Dictionary<ControlGlobals, float> defaults;

        /// <summary>
        /// Reads the defaults (once).
        /// </summary>
        public static void Init()
        {
            if (defaults == null)
            {
                // The dictionary is created before the load, so if the asset is missing it stays
                // empty but non-null, Init never retries, and reads fall back to 0.
                defaults = new Dictionary<ControlGlobals, float>();
                ConfigGlobals asset = Resources.Load<ConfigGlobals>("ConfigGlobals");
                if (asset)
                {
                    // Indexer assignment: if a key appears twice in the asset, the later entry
                    // wins.
                    asset.values.ForEach(e => defaults[e.key] = e.value);
                }
                else
                {
                    Debug.LogError("No Asset found for ConfigGlobals");
                }
            }
        }

        public static float GetFloat(ControlGlobals key)
        {
            Init();
            float value;
            // If the key is missing, TryGetValue leaves value at 0, which becomes the fallback.
            defaults.TryGetValue(key, out value);
            return PlayerPrefs.GetFloat(PrefName(key), value);
        }

        public static int GetInt(ControlGlobals key)
        {
            // Mathf.RoundToInt rounds halves to even: 2.5 gives 2 and 3.5 gives 4.
            return Mathf.RoundToInt(GetFloat(key));
        }

        public static void SetInt(ControlGlobals key, int value)
        {
            // The int is stored as a float under the same pref name, so GetFloat and GetInt both
            // read it back.
            PlayerPrefs.SetFloat(PrefName(key), value);
            EventSystem.Instance.SendEvent<GlobalsChangedEvent>(e => e.Type = key);
        }

        private static string PrefName(ControlGlobals key)
        {
            // The key part is the enum member's ToString.
            return "ConfigGlobals." + key;
        }
    }
}
