using System;
using UnityEngine;

namespace elbeRo.Localization
{
	/// <summary>
	/// A localization id chosen in the inspector (the filter narrows the ids offered there), and
	/// its text in the current language.
	/// </summary>
	[Serializable]
	public class LocalizationSelector
	{
		[SerializeField]
		private string locaID;

		[SerializeField]
		[HideInInspector]
		private string filter;

		public LocalizationSelector(string filter = null)
		{
			this.filter = filter;
		}

		public string LocaID
		{
			get { return locaID; }
		}

		public string LocalizedString
		{
			get { return Localizer.Get(locaID); }
		}
	}
}
