/*
 * Offers static access to localized text through one ScriptableObject loaded from Resources under
 * the name "Localizer". The first access to Instance loads it and calls Initialize, which
 * initializes the database asset, fills Languages, chooses currentLanguage and broadcasts
 * OnLocalize under MenuManager. Lookups strip comments from the id with StripComments, replace an
 * ignored language with the default one, and fall back to the id itself when no text is found.
 * Setting CurrentLanguage broadcasts OnLocalize again and then raises OnLanguageChangedEvent.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

using elbeRo.Singleton;
using elbeRo.Pooling;
using elbeRo.Extensions;
using elbeRo.UI.Window;

namespace elbeRo.Localization
{
    #region Classes

    /// <summary>
    /// This class represents a localizer.
    /// </summary>
    [ExecuteInEditMode]
    public class Localizer : ScriptableObject, ISingleton
    {
        #region Events

        /// <summary>
        /// Invoked when current language changed
        /// </summary>
        public static event Action OnLanguageChangedEvent;

        #endregion

        #region Fields

		private static string fileName = "Localizer";

		private static Localizer instance;

        [SerializeField]
        private AbstractLocalizationDatabase localizationAsset;
        private static string currentLanguage;
        private static string[] languages = new string[0];

        #endregion

        #region Properties

		private static Localizer Instance
		{
			get
			{
				// Unity object truthiness makes a destroyed instance reload. The field is assigned
				// before Initialize runs, so the Instance read inside ParseLocalizationAssetAsync
				// returns this object and doesn't load it again.
				if (!instance) {
					instance = Resources.Load(fileName, typeof(Localizer)) as Localizer;
					instance.Initialize();
				}
				return instance;
			}
		}

		public static ILocalizationDatabase Asset 
		{ 
			get { return Instance.localizationAsset; }
		}

        public static bool SuppressWarnings { get; set; }

        /// <summary>
        /// Automatic language detection
        /// </summary>
        public static bool Automatic
        {
            // False when no database asset is assigned.
            get { return Instance.localizationAsset && Instance.localizationAsset.Options.Automatic; }
        }

        /// <summary>
        /// Current used language
        /// </summary>
        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            // Accepts any string without checking it against Languages; listeners are re-localized
            // before the event fires.
            set
            {
                currentLanguage = value;
                PerformLocalization();

                if (OnLanguageChangedEvent != null)
                    OnLanguageChangedEvent();
            }
        }

        /// <summary>
        /// All supported languages
        /// </summary>
        public static string[] Languages
        {
            get { return languages; }
        }

        public static bool IsInitialized { get; private set; }

        #endregion

        #region Methods

        public static string Get(string locaId, string language = null)
        {
			if (Instance)
            	return Instance.GetLocalizedString(locaId, language);
        	throw new NullReferenceException();
        }

        public static string GetString(string locaId, string language = null)
        {
			if (Instance)
            	return Instance.GetLocalizedString(locaId, language);
			throw new NullReferenceException();
        }

        /// <summary>
        /// Goes through GetLocalizedString like Get and GetString, so the database's
        /// GetPluralString is never reached from here.
        /// </summary>
        public static string GetPluralString(string locaId, string language = null)
        {
            if (Instance)
                return Instance.GetLocalizedString(locaId, language);
        	throw new NullReferenceException();
        }

        /// <summary>
        /// filter is a regular expression matched without regard to case against every id. Returns
        /// a random match, or null when none matches.
        /// </summary>
        public static string GetRandomLocaID(string filter)
        {
			if (Instance)
			{
				using (CachedList<string> result = new CachedList<string>()) 
				{
					Instance.localizationAsset.FindAllIds(result, id =>
					{
						return Regex.IsMatch(id, filter, RegexOptions.IgnoreCase);
					});
					if (result.Count > 0) {
						return result.RandomElement();
					}	
				}
				return null;
			}
			throw new NullReferenceException();
        }

		public static bool ContainsKey(string locaId)
		{
			if (Instance)
			{
				return Instance.ContainsKeyInternal(locaId);
			}
			throw new NullReferenceException();
		}

		/// <summary>
		/// Matches the stripped id exactly and case-sensitively. FindFirstId returns null when
		/// nothing matches, so an id that is absent or empty gives false.
		/// </summary>
		private bool ContainsKeyInternal(string locaId)
		{
			string strippedId = locaId.StripComments();
			return !string.IsNullOrEmpty(Asset.FindFirstId(id => {
				return id.Equals(strippedId);
			}));
		}

        /// <summary>
        /// Example: locaId "menu.start" with no language, where currentLanguage is listed as
        /// ignored, so lang becomes DefaultLanguage. If Asset.GetString then returns null or empty,
        /// a warning is logged and "menu.start" is returned. If lang is empty, str keeps the id and
        /// the id is returned with no warning.
        /// </summary>
        public string GetLocalizedString(string locaId, string language = null)
        {
            string strippedId = locaId.StripComments();
			string str = strippedId;
			if (string.IsNullOrEmpty(strippedId)) {
				return string.Empty;
			}

            string lang = !string.IsNullOrEmpty(language) ? language : currentLanguage;
            if (localizationAsset.Options.IgnoredLanguages != null && localizationAsset.Options.IgnoredLanguages.Contains(lang))
            {
                lang = localizationAsset.Options.DefaultLanguage;
            }
            if (!string.IsNullOrEmpty(lang))
            {
                str = Asset.GetString(strippedId, lang);
            }

			if (!SuppressWarnings && string.IsNullOrEmpty(str)) {
				Debug.LogWarning("Missing LocaId: " + strippedId);
			}

            return !string.IsNullOrEmpty(str) ? str : strippedId;
        }

		/// <summary>
		/// Unlike GetLocalizedString, returns false instead of failing when no asset is set, and
		/// returns false when no language results.
		/// </summary>
		public static bool ContainsLocalizedString(string locaId, string language = null)
		{
			if (!(bool)Instance.localizationAsset)
			{
				return false;
			}
			string text = (!string.IsNullOrEmpty(language)) ? language : CurrentLanguage;
			if (Instance.localizationAsset.Options.IgnoredLanguages != null && Instance.localizationAsset.Options.IgnoredLanguages.Contains(text))
			{
				text = Instance.localizationAsset.Options.DefaultLanguage;
			}
			return !string.IsNullOrEmpty(text) && !Asset.IsNullOrEmpty(locaId.StripComments(), text);
		}

		public static bool ContainsLocaID(string locaId)
		{
			return Instance.ContainsKeyInternal(locaId);
		}

		/// <summary>
		/// The callback ignores its success flag, so IsInitialized becomes true even when no asset
		/// is set. With a database that completes synchronously it is set before Instance returns.
		/// </summary>
		private void Initialize()
		{
			ParseLocalizationAssetAsync((success) => {
				InitializeData();
				PerformLocalization();
				IsInitialized = true;
			});
		}

        /// <summary>
        /// Application.systemLanguage.ToString() gives the enum name, such as "English", so
        /// language keys must use those names for automatic detection to match. With no asset,
        /// currentLanguage is left unchanged.
        /// </summary>
        private void InitializeData()
        {
            if (localizationAsset)
            {
                if (localizationAsset.Options.Automatic)
                {
					string systemLanguage = Application.systemLanguage.ToString();
					if (localizationAsset.Options.IgnoredLanguages != null
						&& localizationAsset.Options.IgnoredLanguages.Contains(systemLanguage))
					{
						currentLanguage = localizationAsset.Options.DefaultLanguage;
					}
					else
					{
						currentLanguage = systemLanguage;
					}
                }
                else
                {
                    currentLanguage = localizationAsset.Options.DefaultLanguage;
                }
            }
        }

        [System.Obsolete("Use ParseLocalizationAssetAsync instead.")]
        private bool ParseLocalizationAsset()
        {
            languages = new string[0];

            if (!localizationAsset)
            {
                Debug.LogWarning("Localizer.ParseLocalizationAsset: loca asset not set!", this);
                return false;
            }

            localizationAsset.Initialize();

            languages = localizationAsset.GetAllLanguages();
            return true;
        }

        private void ParseLocalizationAssetAsync(Action<bool> completeCallback)
        {
            // Reset first so an early exit leaves an empty list rather than the languages of an
            // earlier parse.
            languages = new string[0];

            if (!localizationAsset)
            {
                Debug.LogWarning("Localizer.ParseLocalizationAsset: loca asset not set!", Instance);
                completeCallback(false);
                return;
            }

			localizationAsset.InitializeAsync(() => {
				languages = localizationAsset.GetAllLanguages();
				completeCallback(true);
			});
        }

        /// <summary>
        /// Only in play mode and only when a MenuManager exists, sending "OnLocalize" to its
        /// GameObject and all of its children.
        /// </summary>
        private static void PerformLocalization()
        {
            if (Application.isPlaying && MenuManager.Instance)
                MenuManager.Instance.gameObject.BroadcastMessage("OnLocalize", null,
                    SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }

    #endregion
}
