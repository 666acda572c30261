// Stand-in for UnityEngine.PlayerPrefs (Unity engine API): values kept in memory and saved as playerprefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                string path = FilePath;
                if (File.Exists(path))
                {
                    try
                    {
                        // A saved string that looks like a date stays a string.
                        JObject o = JObject.Load(new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None });
                        foreach (KeyValuePair<string, JToken> p in o)
                        {
                            switch (p.Value.Type)
                            {
                                case JTokenType.Integer: values[p.Key] = p.Value.Value<int>(); break;
                                case JTokenType.Float: values[p.Key] = p.Value.Value<float>(); break;
                                case JTokenType.String: values[p.Key] = p.Value.Value<string>(); break;
                            }
                        }
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
                }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                object v;
                return key != null && Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (gate)
            {
                Values[key] = value;
                Save();
            }
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static bool HasKey(string key)
        {
            lock (gate) return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (key != null && Values.Remove(key)) Save();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                JObject o = new JObject();
                foreach (KeyValuePair<string, object> p in Values) o[p.Key] = JToken.FromObject(p.Value);
                File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
            }
        }

        /// <summary>Stand-in only: forgets the in-memory values so the next access reads the file again (from the current persistentDataPath).</summary>
        public static void Reload()
        {
            lock (gate) values = null;
        }
    }
}
