/*
 * Grants a world on purchase, together with an optional costume or coin gift. A restore unlocks
 * the world at once and re-grants the costume if it is missing, but it gives no coins and sends no
 * event. A fresh purchase gives the gift, queues the world unlock, logs, and sends a
 * WorldBoughtEvent carrying the world's id.
 */
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using SelriNex.Unity.Helpers.PlayerData;
using UnityEngine;

namespace CYVATRA.Platform.IAP.Components
{
	[AddComponentMenu("World")]
	public sealed class WorldComponent : AbstractIAPItemComponent
	{
		public WorldCYVATRA World
		{
			get
			{
				return world;
			}
		}

		public int IOSPrice
		{
			get
			{
				return iOSPrice;
			}
		}

		public int GooglePrice
		{
			get
			{
				return googlePrice;
			}
		}

		public int CoinGift
		{
			get
			{
				return coinGift;
			}
		}

		public CostumeItem CostumeGift
		{
			get
			{
				return costumeGift;
			}
		}

		public override void OnPurchased(bool restored)
		{
			LevelManagerCYVATRA instance = MonoBehaviourSingleton<LevelManagerCYVATRA>.Instance;
			if (restored)
			{
				instance.UnlockWorld(world, true);
				// The bool cast skips the costume step when no costume is assigned.
				if ((bool)costumeGift && !costumeGift.IsBought)
				{
					MonoBehaviourSingleton<CostumeManager>.Instance.BuyCostume(costumeGift.CostumeId);
				}
				return;
			}
			// The costume and the coins are exclusive. For example, with the costume set and not
			// owned and coinGift at 100, only the costume is given; once that costume is owned,
			// the same purchase gives the 100 coins.
			if ((bool)costumeGift && !costumeGift.IsBought)
			{
				MonoBehaviourSingleton<CostumeManager>.Instance.BuyCostume(costumeGift.CostumeId);
			}
			else if (coinGift > 0)
			{
				LocalPlayer.AddCredits(coinGift, MoneyType.Coin, PlayerDataUpdateReasons.Gift, Item.Sku);
			}
			// The unlock is pended here, whereas the restore path calls UnlockWorld directly.
			instance.PendUnlockWorld(world);
			Debug.Log("Purchased world " + world.Id);
			Singleton<EventSystem>.Instance.SendEvent(delegate(WorldBoughtEvent @event)
			{
				@event.Id = world.Id;
			});
		}

		[SerializeField]
		private WorldCYVATRA world;

		[SerializeField]
		private int iOSPrice;

		[SerializeField]
		private int googlePrice;

		[SerializeField]
		private int coinGift;

		[SerializeField]
		private CostumeItem costumeGift;
	}
}
