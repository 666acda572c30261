using elbeRo.Attributes;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Localization;
using UnityEngine;

namespace CYVATRA.Shop.Packages.Unlockables
{
	/// <summary>
	/// An unlockable that can be handed out as a reward (prize wheel, chests, quests, leagues).
	/// </summary>
	public abstract class AbstractPrizeItem : AbstractUnlockable
	{
		[SerializeField]
		[LocalizedString]
		private string displayName;

		[SerializeField]
		private SerializedSprite prizeIcon;

		[SerializeField]
		private GameObject prizeUIPrefab;

		public virtual string DisplayName { get { return Localizer.Get(displayName); } }

		public virtual SerializedSprite PrizeIcon { get { return prizeIcon; } }

		public GameObject PrizeUIPrefab { get { return prizeUIPrefab; } }

		public bool HasUIPrefab { get { return prizeUIPrefab != null; } }

		public abstract PrizeRewardType RewardType { get; }

		/// <summary>
		/// A prize already owned is not worth handing out again.
		/// </summary>
		public virtual bool IsBought { get { return IsUnlocked; } }

		/// <summary>
		/// Gives the player amount of this prize.
		/// </summary>
		public virtual void UnlockPrizeItem(int amount)
		{
			IsUnlocked = true;
		}
	}
}
