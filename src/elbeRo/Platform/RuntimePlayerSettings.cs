using System;
using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.Platform
{
	/// <summary>
	/// Settings of this build read at run time (the server addresses among them): the asset
	/// Resources/RuntimePlayerSettings, a list of key/value pairs.
	/// </summary>
	public class RuntimePlayerSettings : ScriptableObject
	{
		[Serializable]
		public struct Entry
		{
			public string key;
			public string value;
		}

		private const string fileName = "RuntimePlayerSettings";

		private static RuntimePlayerSettings instance;

		[SerializeField]
		private string bundleVersion;

		[SerializeField]
		private List<Entry> entries = new List<Entry>();

		private static RuntimePlayerSettings Instance
		{
			get
			{
				if(!instance)
				{
					instance = Resources.Load<RuntimePlayerSettings>(fileName);
				}
				return instance;
			}
		}

		/// <summary>
		/// The version of this build; the application version when the asset doesn't give one.
		/// </summary>
		public static string BundleVersion
		{
			get { return Instance && !string.IsNullOrEmpty(Instance.bundleVersion) ? Instance.bundleVersion : Application.version; }
		}

		public static string Get(string key, string defaultValue)
		{
			if(Instance)
			{
				foreach(Entry entry in Instance.entries)
				{
					if(entry.key == key)
					{
						return entry.value;
					}
				}
			}
			return defaultValue;
		}
	}
}
