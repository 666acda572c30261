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
	/// announced with a PlayerPrefsEvent carrying the key. With an encryption a value is stored as
	/// encrypted text, with the key as secret.
	/// </summary>
	public static class PlayerPrefsManager
	{
		public static int GetInt(string key, int defaultValue = 0, IEncryption encryption = null)
		{
			if(encryption == null)
			{
				return PlayerPrefs.GetInt(key, defaultValue);
			}
			int value;
			string text = GetText(key, encryption);
			return text != null && int.TryParse(text, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value, IEncryption encryption = null)
		{
			if(encryption == null)
			{
				PlayerPrefs.SetInt(key, value);
				Changed(key);
				return;
			}
			SetText(key, value.ToString(), encryption);
		}

		public static bool GetBool(string key, bool defaultValue = false, IEncryption encryption = null)
		{
			return GetInt(key, defaultValue ? 1 : 0, encryption) != 0;
		}

		public static void SetBool(string key, bool value, IEncryption encryption = null)
		{
			SetInt(key, value ? 1 : 0, encryption);
		}

		public static float GetFloat(string key, float defaultValue = 0.0f, IEncryption encryption = null)
		{
			if(encryption == null)
			{
				return PlayerPrefs.GetFloat(key, defaultValue);
			}
			float value;
			string text = GetText(key, encryption);
			return text != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "", IEncryption encryption = null)
		{
			string text = GetText(key, encryption);
			return text ?? defaultValue;
		}

		public static void SetString(string key, string value, IEncryption encryption = null)
		{
			SetText(key, value, encryption);
		}

		public static DateTime GetDateTime(string key, DateTime defaultValue = default(DateTime), IEncryption encryption = null)
		{
			return GetObject(key, defaultValue, encryption);
		}

		public static void SetDateTime(string key, DateTime value, IEncryption encryption = null)
		{
			SetObject(key, value, encryption);
		}

		/// <summary>
		/// The object stored under key, or defaultValue when there is none or it can't be read.
		/// </summary>
		public static T GetObject<T>(string key, T defaultValue = default(T), IEncryption encryption = null)
		{
			string text = GetText(key, encryption);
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
			SetText(key, JsonConvert.SerializeObject(value), encryption);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
			Changed(key);
		}

		public static void DeleteAll()
		{
			PlayerPrefs.DeleteAll();
			Changed(null);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		private static string GetText(string key, IEncryption encryption)
		{
			if(!PlayerPrefs.HasKey(key))
			{
				return null;
			}
			string text = PlayerPrefs.GetString(key);
			if(encryption != null && !encryption.TryDecrypt(text, key, out text))
			{
				return null;
			}
			return text;
		}

		private static void SetText(string key, string text, IEncryption encryption)
		{
			PlayerPrefs.SetString(key, encryption != null ? encryption.Encrypt(text, key) : text);
			Changed(key);
		}

		private static void Changed(string key)
		{
			EventSystem.Instance.SendEvent<PlayerPrefsEvent>(e => e.Key = key);
		}
	}
}
