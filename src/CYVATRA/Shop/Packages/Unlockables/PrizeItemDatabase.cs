using System.Collections.Generic;
using elbeRo.Database;
using UnityEngine;

namespace CYVATRA.Shop.Packages.Unlockables
{
	/// <summary>
	/// The prizes that can be won (wheel, chests, missions), and the coin prize for plain coins.
	/// </summary>
	public class PrizeItemDatabase : AbstractDatabase<AbstractPrizeItem>
	{
		[SerializeField]
		private CoinPrizeItem coinRewardItem;

		private static PrizeItemDatabase Database
		{
			get
			{
				PrizeItemDatabase database;
				return Data.TryGetDatabase(out database) ? database : null;
			}
		}

		public static CoinPrizeItem CoinRewardItem { get { return Database ? Database.coinRewardItem : null; } }

		/// <summary>
		/// The visible prizes the player does not own yet.
		/// </summary>
		public static List<AbstractPrizeItem> GetPrizeItems()
		{
			var database = Database;
			return database ? database.FindAll(p => p.IsVisible && !p.IsBought) : new List<AbstractPrizeItem>();
		}

		/// <summary>
		/// One of the prizes not owned yet, or the coin prize when all are owned.
		/// </summary>
		public static AbstractPrizeItem RandomReward
		{
			get
			{
				var prizes = GetPrizeItems();
				return prizes.Count > 0 ? prizes[Random.Range(0, prizes.Count)] : CoinRewardItem;
			}
		}
	}
}
