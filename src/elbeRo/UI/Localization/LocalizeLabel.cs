/*
 * Fills a UGUI Text, or the InputField that displays it, with the localized string for a stored
 * key, and substitutes each configured key/value pair into the result. Localization runs once in
 * Start and again on each later enable. OnLocalize runs it again only when the language recorded
 * at the last run differs from Localizer.CurrentLanguage.
 */
using System;

using UnityEngine;

using elbeRo.Attributes;
using elbeRo.General;
using elbeRo.Extensions;
using elbeRo.Localization;
using elbeRo.AssetVerifier;
using elbeRo.AssetVerifier.Attributes;

namespace elbeRo.UI.Localization
{
	using UI = UnityEngine.UI;

	[AddComponentMenu("elbeRo/UI/UIGUI/UGUI: Localize Label")]
	public class LocalizeLabel : CachedMonoBehaviour
	{
		[Serializable]
		public class UILocalizeLabelParameter
		{
			public string key;
			public string value;
		}

		[SerializeField]
		[VerifyLocalizationAvailable(Serverity = MessageSeverity.Info)]
		[LocalizedString]
		private string key;

		[SerializeField]
		[VerifyContiguous]
		private UILocalizeLabelParameter[] parameters;

		private bool started;

		private UI.Text text;
		private string language = string.Empty;

		public string Key
		{
			get
			{
				return key;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			text = GetComponent<UI.Text>();
		}

		private void Start()
		{
			started = true;
			Localize();
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			if(started)
			{
				Localize();
			}
		}

		public void Localize()
		{
			if(text == null)
			{
				text = GetComponent<UI.Text>();
			}

			// Before any language has been recorded, a label with no key takes its current text as
			// the key, so text typed in the editor can localize itself.
			if(string.IsNullOrEmpty(language) && string.IsNullOrEmpty(key) && text != null)
			{
				key = text.text;
			}
			
			string localizedText = string.IsNullOrEmpty(key) ? string.Empty : Localizer.Get(key);

			// Pairs are applied in array order, so each substitution works on the output of the
			// ones before it.
			for(int i = 0, c = parameters.Length; i < c; i++)
			{
				localizedText = localizedText.Substitute(parameters[i].key, parameters[i].value);
			}

			if(text != null)
			{
				UI.InputField inputField = GetComponent<UI.InputField>();

				// When this Text is the InputField's text component, the value is written through
				// the InputField so the field keeps the same value; otherwise the Text is set
				// directly.
				if(inputField != null && inputField.textComponent == text)
				{
					inputField.text = localizedText;
				}
				else
				{
					text.text = localizedText;
				}
			}

			language = Localizer.CurrentLanguage;
		}

		private void OnLocalize()
		{
			if(language != Localizer.CurrentLanguage)
			{
				Localize();
			}
		}
	}
}
