/*
 * Shop package that bundles unlockables and is bought once. Its unlocked flag lives in cloud save,
 * and Buy unlocks each contained item. A package can be a timed offer:
 * TryGetDurationLeftOrStartTimer saves an end time to player prefs on first use. After that time
 * passes, IsValid, CanBePurchased and IsVisible turn false. IapItem looks up the package's IAP
 * item through PackageComponent entries and falls back to the base item.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using elbeRo.General;
using elbeRo.Attributes;

using elbeRo.Platform;
using elbeRo.Localization;

using CYVATRA.Game.Costumes;

using CYVATRA.Shop.Packages.Unlockables;

using CYVATRA.GameLogic;

using CYVATRA.Platform.IAP;
using CYVATRA.Platform.IAP.Components;

namespace CYVATRA.Shop.Packages
{
	public abstract class AbstractPackage : AbstractUnlockable, IPreviewItem
	{
		[SerializeField]
		[LocalizedString]
		string packageName;

		/// <summary>
		/// Localized fallback value for additional information.
		/// </summary>
		[SerializeField]
		[LocalizedString]
		string additionalInfo = string.Empty;

		[SerializeField]
		[LocalizedString]
		string description;

		/// <summary>
		/// String with additional descriptive information.
		/// </summary>
		[SerializeField]
		[LocalizedString]
		string additionalDescription = string.Empty;

		[SerializeField]
		[LocalizedString]
		string extraDescription = string.Empty;

		[SerializeField]
		[Preview(typeof(Texture))]
		Texture image;

		[SerializeField]
		bool forceSize;
		/// <summary>
		/// Used only when forceSize is set; otherwise GetSize returns 256 by 256.
		/// </summary>
		[SerializeField]
		[HideIf("forceSize", false)]
		Vector2 size = new Vector2(0f, 0f);

		/// <summary>
		/// Offer length in seconds; zero or less means the package has no time limit.
		/// </summary>
		[SerializeField]
		[TimeSpan]
		float duration;

		/// <summary>
		/// Adds the app version to the saved key, so each new version starts a fresh offer timer.
		/// </summary>
		[SerializeField]
		bool resetDurationOnPatch;

		[SerializeField]
		bool christmasSpecial;

		[SerializeField]
		bool showHighlight;

		[SerializeField]
		bool exclusivePack;

		[SerializeField]
		CostumeItem scrollTargetItem;

		[SerializeField]
		[ReorderableList(true, true, true, true)]
		List<AbstractUnlockable> unlockables;

		[SerializeField]
		GameObject shopPreviewPrefab;

		[SerializeField]
		GameObject shopUiPrefab;


		public bool IsExclusivePack { get { return exclusivePack; } }

		public string PackageName { get { return packageName; } }

		public Texture Image { get { return image; } }

		public virtual string AdditionalDescription { get { return Localizer.Get(additionalDescription); } }

		public string ExtraDescription { get { return Localizer.Get(extraDescription); } }

		public override bool IsVisible
		{
			get
			{
				// Needs the base visibility flag, a purchasable package, and either Christmas
				// items enabled or a non-Christmas package.
				return isVisible && CanBePurchased && (GameSettings.ShowChristmasItems || !christmasSpecial);
			}
		}

		public bool ShowHighlight { get { return showHighlight; } }

		public TimeSpan Duration { get { return TimeSpan.FromSeconds(duration); } }

		public bool HasDuration { get { return duration > 0f; } }

		public bool HasDurationLeft { get { return GetDurationLeft().TotalSeconds > 0d; } }

		public bool IsOfferStarted
		{
			get
			{
				var end = GetEndDateTime();
				return end != DateTime.MinValue;
			}
		}

		/// <summary>
		/// False only for a timed offer that has started and run out; an offer that has not started
		/// stays valid.
		/// </summary>
		public bool IsValid { get { return !(HasDuration && IsOfferStarted && !HasDurationLeft); } }

		public virtual bool CanBePurchased { get { return IsValid && !IsUnlocked; } }

		public override IAPItemSettings IapItem
		{
			get
			{
				var cs = IAPItemDatabase.GetListOfItemsWithComponent<PackageComponent>();
				if (cs != null && cs.Count > 0)
				{
					// Matches by reference to this package; the first match wins.
					var comp = cs.Find(i => i.Package == this);
					if (comp != null)
					{
						return comp.Item;
					}
				}

				return base.IapItem;
			}
		}
		string PackageKey
		{
			get
			{
				// Built from packageName, so packages with the same name share one unlocked flag.
				return "Shop.Package." + packageName;
			}
		}

		public override bool IsUnlocked
		{
			get
			{
				// Local and cloud values are merged with OR, so an unlock on either side counts.
				return CloudSave.GetBool(PackageKey, (local, cloud) => local || cloud);
			}
			set
			{
				// Any assignment stores true, so this property can only move a package to
				// unlocked.
				CloudSave.SetBool(PackageKey, true, (target, cloud) => target || cloud);
			}
		}

		public bool AllowPreview
		{
			get { return ShopPreviewPrefab != null; }
		}

		public CostumeItem ScrollTarget { get { return scrollTargetItem; } }

		public List<AbstractUnlockable> Unlockables
		{
			get
			{
				return unlockables;
			}
		}

		public GameObject ShopPreviewPrefab { get { return shopPreviewPrefab; } }
		public GameObject ShopUiPrefab { get { return shopUiPrefab; } }

		public virtual void Buy(bool restored)
		{
			Debug.Log("[" + packageName + "] was bought.");

			// The package flag is set before its contents are unlocked.
			IsUnlocked = true;

			for (int i = 0; i < unlockables.Count; i++)
			{
				unlockables[i].UnlockByPackage(restored);
			}
		}

		public virtual string GetLocalizedAdditionalInfo()
		{
			return Localizer.Get(additionalInfo);
		}

		public virtual Vector2 GetSize()
		{
			return forceSize ? size : new Vector2(256f, 256f);
		}


		public List<CostumeItem> GetCostumesFromUnlockables()
		{
			return GetUnlockablesByType<CostumeItem>();
		}

		List<T> GetUnlockablesByType<T>() where T : AbstractUnlockable
		{
			var list = new List<T>();
			for (int i = 0; i < unlockables.Count; i++)
			{
				if (unlockables[i] is T)
				{
					list.Add(unlockables[i] as T);
				}
			}
			return list;
		}

		TimeSpan GetDurationLeft()
		{
			var end = GetEndDateTime();
			if (end != DateTime.MinValue)
			{
				// Uses local time, and the result goes negative once the end time has passed.
				return end - DateTime.Now;
			}
			else
			{
				return TimeSpan.FromSeconds(0);
			}
		}

		#region timer for current instance

		public TimeTracker Timer { get; private set; }

		public bool TryGetDurationLeftOrStartTimer(out TimeSpan durationLeft)
		{
			if (!IsOfferStarted)
			{
				// The first call saves now plus Duration; later calls reuse the saved end, so the
				// countdown carries across sessions.
				StartTimer(Duration);
			}

			if (Timer == null)
			{
				Timer = new TimeTracker(DateTime.Now, 1);
			}

			durationLeft = GetDurationLeft();
			return durationLeft > TimeSpan.FromSeconds(0);
		}

		#endregion

		#region offer time saving functions

		DateTime GetEndDateTime()
		{
			// MinValue marks that no end time is saved; IsOfferStarted and GetDurationLeft test
			// for it.
			var yesterday = DateTime.MinValue;
			var endTime = PlayerPrefsManager.GetDateTime(SavingKey, yesterday);

			return endTime;
		}

		void StartTimer(TimeSpan duration)
		{
			PlayerPrefsManager.SetDateTime(SavingKey, DateTime.Now + duration);
		}

		string SavingKey
		{
			get
			{
				// Uses the object's name, not packageName.
				string key = "Offer.EndTime_" + name;
				if (resetDurationOnPatch)
				{
					key += "_" + Application.version;
				}
				return key;
			}
		}

		#endregion
	}
}
