using UnityEngine;

namespace CYVATRA.Platform.IAP.Components
{
	/// <summary>
	/// One behaviour of a store item (coins, a package, a world ...), kept in the item's component
	/// list; the item runs every component when it is purchased.
	/// </summary>
	public abstract class AbstractIAPItemComponent : ScriptableObject
	{
		[SerializeField, HideInInspector]
		private IAPItemSettings item;

		public IAPItemSettings Item
		{
			get
			{
				return item;
			}
		}

		/// <summary>
		/// A component may block the purchase of its item; by default it does not.
		/// </summary>
		public virtual bool CanPurchase
		{
			get
			{
				return true;
			}
		}

		protected virtual void OnEnable()
		{
			hideFlags = HideFlags.HideInHierarchy;
		}

		public abstract void OnPurchased(bool restored);
	}
}
