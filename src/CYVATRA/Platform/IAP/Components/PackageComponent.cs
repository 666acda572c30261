using CYVATRA.Shop.Packages;
using UnityEngine;

namespace CYVATRA.Platform.IAP.Components
{
	[AddComponentMenu("Package")]
	public sealed class PackageComponent : AbstractIAPItemComponent
	{
		public AbstractPackage Package
		{
			get
			{
				return package;
			}
		}

		/// <summary>
		/// Only while the package itself can still be bought (valid and not yet unlocked).
		/// </summary>
		public override bool CanPurchase
		{
			get
			{
				return package.CanBePurchased;
			}
		}

		public override void OnPurchased(bool restored)
		{
			package.Buy(restored);
		}

		[SerializeField]
		private AbstractPackage package;
	}
}
