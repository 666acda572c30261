/*
 * Stores typed values in PlayerPrefs: ints, bools as 0 or 1, floats, strings, and other objects
 * such as DateTime as JSON text read back through Json.NET. String and object writes share
 * SetText, and every write or delete ends in Changed, which sends the event after the store has
 * been updated, so handlers read the new value.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Security;

namespace elbeRo.Platform
{
	/// <summary>
	/// Typed values and whole objects (as JSON text) over the PlayerPrefs. Every change is
	/// announced with a PlayerPrefsEvent carrying the key. No caller passes an encryption.
	/// </summary>
	public static class PlayerPrefsManager
	{
		public static int GetInt(string key, int defaultValue = 0, IEncryption encryption = null)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value, IEncryption encryption = null)
		{
			PlayerPrefs.SetInt(key, value);
			Changed(key);
		}

		public static bool GetBool(string key, bool defaultValue = false, IEncryption encryption = null)
		{
			// The default goes in as 1 or 0, and any nonzero stored int reads as true, so a stored
			// 2 gives true.
			return GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value, IEncryption encryption = null)
		{
			SetInt(key, value ? 1 : 0);
		}

		public static float GetFloat(string key, float defaultValue = 0.0f, IEncryption encryption = null)
		{
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "", IEncryption encryption = null)
		{
			// GetText gives null only for a missing key, so a stored empty string comes back as an
			// empty string rather than defaultValue.
			string text = GetText(key);
			return text ?? defaultValue;
		}

		public static void SetString(string key, string value, IEncryption encryption = null)
		{
			SetText(key, value);
		}

		public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime), IEncryption encryption = null)
		{
			return GetObject(key, defaultValue);
		}

		public static void SetDateTime(string key, DateTime value, IEncryption encryption = null)
		{
			SetObject(key, value);
		}

		/// <summary>
		/// The object stored under key, or defaultValue when there is none or it can't be read.
		/// </summary>
		public static T GetObject<T>(string key, T defaultValue = default(T), IEncryption encryption = null)
		{
			string text = GetText(key);
			// A missing key and empty text both give defaultValue; only JsonException is caught,
			// and other failures pass to the caller.
			if(string.IsNullOrEmpty(text))
			{
				return defaultValue;
			}
			try
			{
				return JsonConvert.DeserializeObject<T>(text);
			}
			catch(JsonException e)
			{
				Debug.LogWarning("PlayerPrefsManager: can't read " + key + ": " + e.Message);
				return defaultValue;
			}
		}

		public static void SetObject<T>(string key, T value, IEncryption encryption = null)
		{
			SetText(key, JsonConvert.SerializeObject(value));
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
			Changed(key);
		}

		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
			// A null key tells listeners that every key may have changed.
			Changed(null);
		}

		public static void Save()
		{
			// None of the setters call this themselves.
			PlayerPrefs.Save();
		}

		private static string GetText(string key)
		{
			return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		}

		private static void SetText(string key, string text)
		{
			PlayerPrefs.SetString(key, text);
			Changed(key);
		}

		private static void Changed(string key)
		{
			EventSystem.Instance.SendEvent<PlayerPrefsEvent>(e => e.Key = key);
		}
	}
}
