using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;

namespace CYVATRA.Platform.IAP.Components
{
	[AddComponentMenu("Coin Pack")]
	public sealed class CoinPackComponent : AbstractIAPItemComponent
	{
		public int CoinValue
		{
			get
			{
				return coinValue;
			}
		}

		/// <summary>
		/// Coins are credited for a new purchase only: a restore brings back owned items, and coins
		/// were never owned.
		/// </summary>
		public override void OnPurchased(bool restored)
		{
			if (!restored)
			{
				LocalPlayer.AddCredits(coinValue, MoneyType.Coin, PlayerDataUpdateReasons.ItemBought, Item.Sku);
			}
		}

		[SerializeField]
		private int coinValue;
	}
}
