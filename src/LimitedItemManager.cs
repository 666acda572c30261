using System;
using System.Collections.Generic;
using CYVATRA.Game.Costumes;
using elbeRo.Platform;
using elbeRo.Singleton;

/// <summary>
/// Limited-time costume offers. An offer runs from its start for its duration; the shop scrolls
/// to a running offer whose costume is not bought yet.
/// </summary>
public class LimitedItemManager : MonoBehaviourSingleton<LimitedItemManager>
{
	[Serializable]
	public class LimitedItem
	{
		public CostumeItem Costume;
		public float DurationHours = 24f;

		public DateTime EndTime
		{
			get { return PlayerPrefsManager.GetDateTime("LimitedItem.EndTime." + Costume.CostumeId); }
		}

		public void Start()
		{
			PlayerPrefsManager.SetDateTime("LimitedItem.EndTime." + Costume.CostumeId, DateTime.Now.AddHours(DurationHours));
		}

		public bool IsRunning
		{
			get { return Costume && EndTime > DateTime.Now && !Costume.IsBought; }
		}
	}

	[UnityEngine.SerializeField]
	private List<LimitedItem> limitedItems = new List<LimitedItem>();

	/// <summary>
	/// The running offer that ends first, or null.
	/// </summary>
	public LimitedItem TryFindExpiringOffer()
	{
		LimitedItem expiring = null;
		foreach (LimitedItem item in limitedItems)
		{
			if (item.IsRunning && (expiring == null || item.EndTime < expiring.EndTime))
				expiring = item;
		}
		return expiring;
	}
}
