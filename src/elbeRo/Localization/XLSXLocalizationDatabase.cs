/*
 * Serves localized strings from a serialized array of records, each holding an id and its
 * per-language values. Initialize builds a dictionary cache from id to LocalizationContent. It
 * merges records that share an id and keeps the first non-empty value in the default language as a
 * fallback. Lookups build the cache on first use, while FindFirstId, FindAllIds and
 * GetAllLanguages scan the raw array.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace elbeRo.Localization
{
	/// <summary>
	/// Implementation of a ILocalizable to get data from the old simple XLSX localization.
	/// </summary>
	public class XLSXLocalizationDatabase : AbstractLocalizationDatabase
	{
		#region Types

		[Serializable]
		public class LocalizationData
		{
			[SerializeField]
			public string id;
			[SerializeField]
			public LanguageValue[] values;

			[Serializable]
			public class LanguageValue
			{
				[SerializeField]
				public string language;
				[SerializeField]
				public string value;
			}
		}

		public class LocalizationContent
		{
			public string locaId;
			/// <summary>
			/// Returned by GetString when the requested language is missing or empty; it stays
			/// empty if no record has a non-empty default-language value.
			/// </summary>
			public string defaultContent = string.Empty;
			public Dictionary<string, string> content;
		}

		#endregion // Types

		#region Fields

		[SerializeField]
		[HideInInspector]
		private LocalizationData[] localizationData;

		[SerializeField]
		private UnityEngine.Object localizationTable;

		/// <summary>
		/// Unity doesn't serialize a Dictionary, so this cache stays null until Initialize rebuilds
		/// it from localizationData.
		/// </summary>
		private Dictionary<string, LocalizationContent> cachedLocalization;

		#endregion // Fields

        #region Implementation of ILocalizable

		public override bool IsInitialized { get { return cachedLocalization != null; } }

		public override void Initialize()
		{
			cachedLocalization = new Dictionary<string, LocalizationContent>();

			for (int i = 0, len = localizationData.Length; i < len; ++i)
			{
				LocalizationData locaData = localizationData[i];
				string locaId = locaData.id;
				LocalizationContent content = null;

				// Records with the same id share one entry. Example: two "title" records with
				// English "A" then "B" give content["English"] = "B", and defaultContent "A" if
				// English is the default language.
				if (!cachedLocalization.TryGetValue(locaId, out content))
				{
					content = new LocalizationContent();
		        	content.locaId = locaId;
					content.content = new Dictionary<string, string>();
					cachedLocalization[locaId] = content;
				}

				if (content != null)
				{
					for (int j = 0, c = locaData.values.Length; j < c; ++j)
					{
						LocalizationData.LanguageValue langData = locaData.values[j];
						string language = langData.language;
						string str = langData.value;
						if (language.Equals(Options.DefaultLanguage) 
							&& string.IsNullOrEmpty(content.defaultContent)
							&& !string.IsNullOrEmpty(str))
						{
							content.defaultContent = str;
						}
						content.content[language] = str;
					}
				}
			}
		}

		/// <summary>
		/// Runs synchronously, so the callback fires before this method returns.
		/// </summary>
		public override void InitializeAsync(Action completeCallback)
		{
			Initialize();
			completeCallback();
		}

		public override string[] GetAllLanguages()
		{
			HashSet<string> languages = new HashSet<string>();
			if (localizationData != null) 
			{
				for (int i = 0, len = localizationData.Length; i < len; ++i)
				{
					LocalizationData locaData = localizationData[i];
					string locaId = locaData.id;
					for (int j = 0, c = locaData.values.Length; j < c; ++j)
					{
						LocalizationData.LanguageValue langData = locaData.values[j];
						string language = langData.language;
						string str = langData.value;
						languages.Add(langData.language);
					}
				}
			}
			// Language names are distinct, but the HashSet defines no order for them.
			return System.Linq.Enumerable.ToArray(languages);
		}

		/// <summary>
		/// No plural rules are applied; this is the same lookup as GetString.
		/// </summary>
		public override string GetPluralString(string id, string language)
		{
			return GetString(id, language);
		}

        /// <summary>
        /// Returns the value for language if it is non-empty, otherwise defaultContent, which may
        /// be empty. Returns null for an unknown id. Localizer treats both empty and null as
        /// missing.
        /// </summary>
        public override string GetString(string id, string language)
        {
			if (!IsInitialized) {
				Initialize();
			}

			LocalizationContent content = null;
			if (cachedLocalization.TryGetValue(id, out content)) {
				string result = null;
				if (content.content.TryGetValue(language, out result) && !string.IsNullOrEmpty(result)) {
					return result;
				}
				return content.defaultContent;
			}
			return null;
        }

		/// <summary>
		/// True when the id is unknown, the language has no entry, or the stored value is empty.
		/// </summary>
		public override bool IsNullOrEmpty(string id, string language)
		{
			if (!IsInitialized) {
				Initialize();
			}

			LocalizationContent content = null;
			if (cachedLocalization.TryGetValue(id, out content) && content.content.ContainsKey(language)) {
				string result = null;
				if (content.content.TryGetValue(language, out result)) {
					return string.IsNullOrEmpty(result);
				}
			}
			return true;
		}

		#endregion Implementation of ILocalizable

		#region Implementation of IQuerable

		/// <summary>
		/// Searches in array order without building the cache, so with duplicate ids it returns the
		/// id of the first record.
		/// </summary>
		public override string FindFirstId(Predicate<string> predicate)
		{
			for (int i = 0; i < localizationData.Length; ++i) {
				string id = localizationData[i].id;
				if (predicate(id)) {
					return id;
				}
			}
			return null;
		}

		public override void FindAllIds(IList<string> result, Predicate<string> predicate)
		{
			for (int i = 0; i < localizationData.Length; ++i) {
				string id = localizationData[i].id;
				if (predicate(id)) {
					result.Add(id);
				}
			}
		}
		#endregion Implementation of IQuerable
	}
}
