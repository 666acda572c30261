using System;
using System.IO;
using elbeRo.Platform;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYVATRA
{
    /// <summary>
    /// Progress kept twice: on the device (the player prefs) and in the player's cloud copy, the
    /// file cloudsave.json under Application.persistentDataPath. Reading merges the two values with
    /// the caller's rule (local, cloud); writing merges the new value with the cloud value
    /// (target, cloud) and stores the result in both. A value missing on one side counts as the
    /// default.
    /// </summary>
    public static class CloudSave
    {
        private static JObject cloud;
        private static string cloudPath;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "cloudsave.json"); }
        }

        /// <summary>
        /// The cloud copy, read again when the data folder changed.
        /// </summary>
        private static JObject Cloud
        {
            get
            {
                string path = FilePath;
                if (cloud == null || cloudPath != path)
                {
                    cloudPath = path;
                    cloud = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return cloud;
            }
        }

        public static bool GetBool(string key, Func<bool, bool, bool> merge, bool defaultValue = false)
        {
            return merge(PlayerPrefsManager.GetBool(key, defaultValue), GetCloud(key, defaultValue));
        }

        public static void SetBool(string key, bool value, Func<bool, bool, bool> merge)
        {
            bool result = merge(value, GetCloud(key, false));
            PlayerPrefsManager.SetBool(key, result);
            SetCloud(key, result);
        }

        public static int GetInt(string key, Func<int, int, int> merge, int defaultValue = 0)
        {
            return merge(PlayerPrefsManager.GetInt(key, defaultValue), GetCloud(key, defaultValue));
        }

        public static void SetInt(string key, int value, Func<int, int, int> merge)
        {
            int result = merge(value, GetCloud(key, 0));
            PlayerPrefsManager.SetInt(key, result);
            SetCloud(key, result);
        }

        /// <summary>
        /// Texts are not merged: the device's value, else the cloud's, else the default.
        /// </summary>
        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefsManager.GetString(key) : GetCloud(key, defaultValue);
        }

        /// <summary>
        /// A null value removes the key on both sides.
        /// </summary>
        public static void SetString(string key, string value)
        {
            if (value == null)
            {
                PlayerPrefsManager.DeleteKey(key);
            }
            else
            {
                PlayerPrefsManager.SetString(key, value);
            }
            SetCloud(key, value);
        }

        private static T GetCloud<T>(string key, T defaultValue)
        {
            JToken token = Cloud[key];
            return token != null ? token.ToObject<T>() : defaultValue;
        }

        private static void SetCloud(string key, object value)
        {
            if (value == null)
            {
                Cloud.Remove(key);
            }
            else
            {
                Cloud[key] = JToken.FromObject(value);
            }
            File.WriteAllText(FilePath, Cloud.ToString());
        }
    }
}
