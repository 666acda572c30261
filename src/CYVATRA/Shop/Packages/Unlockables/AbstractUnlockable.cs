using elbeRo.Database;
using CYVATRA.Platform.IAP;
using UnityEngine;

namespace CYVATRA.Shop.Packages.Unlockables
{
	/// <summary>
	/// Something the player unlocks: a level, a world, a package, a costume or a dress-up item.
	/// How it is unlocked (coins, video, store, package...) comes from the asset; where the unlock
	/// is kept is up to each kind.
	/// </summary>
	public abstract class AbstractUnlockable : IdAsset, IShopItem
	{
		[SerializeField]
		protected bool isVisible = true;

		[SerializeField]
		private UnlockType unlockType;

		[SerializeField]
		private int coinPrice;

		[SerializeField]
		private IAPItemSettings iapItem;

		public virtual bool IsVisible { get { return isVisible; } set { isVisible = value; } }

		/// <summary>
		/// Initially owned is always unlocked; otherwise a cloud-saved flag under the asset's name,
		/// merged by OR so an unlock on either side wins.
		/// </summary>
		public virtual bool IsUnlocked
		{
			get { return unlockType == UnlockType.InitiallyOwned || CloudSave.GetBool("Unlockable." + name, (local, cloud) => local || cloud, false); }
			set { CloudSave.SetBool("Unlockable." + name, value, (target, cloud) => target || cloud); }
		}

		public UnlockType UnlockType { get { return unlockType; } }

		public int CoinPrice { get { return coinPrice; } }

		public bool UnlockedByCoins { get { return unlockType == UnlockType.Coins; } }

		public bool UnlockedByVideo { get { return unlockType == UnlockType.Video; } }

		public bool UnlockedByIAP { get { return unlockType == UnlockType.IAP; } }

		public virtual IAPItemSettings IapItem { get { return iapItem; } }

		/// <summary>
		/// A bought package unlocks its contents; restored tells that the purchase came back from
		/// the store's inventory rather than a new payment.
		/// </summary>
		public virtual void UnlockByPackage(bool restored)
		{
			IsUnlocked = true;
		}
	}
}
