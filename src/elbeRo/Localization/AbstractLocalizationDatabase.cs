/*
 * Defines the contract for a localization source stored as a ScriptableObject asset. It holds
 * serialized LocalizationOptions and declares abstract members for initialization, string lookup
 * by id and language, and id queries. Localizer reads Options to pick the default language, skip
 * ignored languages and detect the language automatically, and it calls these members to fetch
 * text.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

namespace elbeRo.Localization
{
	/// <summary>
	/// Abstract localization database.
	/// </summary>
	public abstract class AbstractLocalizationDatabase : ScriptableObject, ILocalizationDatabase
	{
		#region Fields
		[SerializeField]
		private LocalizationOptions settings;
		
		#endregion Fields

		#region Properties
		public LocalizationOptions Options { get { return settings; } }
		#endregion Properties

        #region Implementation of ILocalizable
		public abstract bool IsInitialized { get; }

		[System.Obsolete("Use InitializeAsync instead.")]
		public abstract void Initialize();
		/// <summary>
		/// Implementations call completeCallback once the data can be queried;
		/// XLSXLocalizationDatabase calls it before returning.
		/// </summary>
		public abstract void InitializeAsync(Action completeCallback);

		public abstract string[] GetAllLanguages();

        public abstract string GetString(string id, string language);
		public abstract string GetPluralString(string id, string language);

		public abstract bool IsNullOrEmpty(string id, string language);
		#endregion Implementation of ILocalizable

		#region Implementation of IQueryable

		public abstract string FindFirstId(Predicate<string> predicate);
		public abstract void FindAllIds(IList<string> result, Predicate<string> predicate);

		#endregion Implementation of IQueryable
	}

	/// <summary>
	/// Edited in the Inspector and read-only at runtime through its getters.
	/// </summary>
	[System.Serializable()]
	public class LocalizationOptions
	{
		#region Fields
		[SerializeField]
		private string defaultLanguage;
		[SerializeField]
		private string[] ignoredLanguages;

		[SerializeField]
		private bool automatic = true;
		#endregion Fields

		#region Properties
		public bool Automatic { get { return automatic; } }
		public string DefaultLanguage { get { return defaultLanguage; } }
		public string[] IgnoredLanguages { get { return ignoredLanguages; } }
		#endregion Properties
	}
}
