/*
 * Describes a promotion that wraps another purchasable item. Whether it can be bought and what
 * happens on purchase are both passed to the referenced deal item, while the image, localized
 * title, duration and image size are kept as display data. The wrapped item's package is exposed
 * as the target unlockable.
 */
using elbeRo;
using elbeRo.Attributes;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.Platform.IAP.Components
{
	[AddComponentMenu("Promotion Deal")]
	public class PromotionDealComponent : AbstractIAPItemComponent
	{
		public override bool CanPurchase
		{
			get
			{
				return DealItem.CanPurchase;
			}
		}

		public IAPItemSettings DealItem
		{
			get
			{
				return dealItem;
			}
		}

		public Texture Image
		{
			get
			{
				return image;
			}
		}

		public string TitleLoca
		{
			get
			{
				return titleLoca;
			}
		}

		public float Duration
		{
			get
			{
				return duration;
			}
		}

		public Vector2 ImageSize
		{
			get
			{
				return imageSize;
			}
		}

		public AbstractUnlockable TargetUnlockable
		{
			get
			{
				// Asks the deal item for its first non-null component of any kind. A package
				// component that sits later in that list is not found, so this returns null in
				// that case.
				AbstractIAPItemComponent component = DealItem.GetComponent<AbstractIAPItemComponent>();
				if (component is PackageComponent)
				{
					return (component as PackageComponent).Package;
				}
				return null;
			}
		}

		/// <summary>
		/// Passes the same restored flag on, so every component of the wrapped item runs its own
		/// purchase handling.
		/// </summary>
		public override void OnPurchased(bool restored)
		{
			DealItem.OnPurchased(restored);
		}

		[SerializeField]
		private IAPItemSettings dealItem;

		[SerializeField]
		[Preview(typeof(Texture))]
		private Texture image;

		[SerializeField]
		[LocalizedString]
		private string titleLoca;

		[SerializeField]
		[TimeSpan]
		private float duration;

		/// <summary>
		/// Defaults to 256 by 192 until it is set in the inspector.
		/// </summary>
		[SerializeField]
		private Vector2 imageSize = new Vector2(256f, 192f);
	}
}
