using System;
using System.Collections.Generic;
using CYVATRA.Game.Costumes;
using elbeRo.Platform;
using UnityEngine;

/// <summary>
/// A costume pack sold in the shop grid: its costumes, the store items of its full and its
/// discounted price, and the bonus it shows. It is offered after every 18th level number
/// ShowOnLevelFinished, once.
/// </summary>
[Serializable]
public class ShopPackItem
{
	public int Id;
	public string PackName;
	public string BasePrice;
	public string DiscountPrice;
	public float AirTime;
	public float Speed;
	public int ShowOnLevelFinished;
	public int ScrollTargetID;
	public List<CostumeItem> Costumes = new List<CostumeItem>();
	public List<bool> FlipHorizontally = new List<bool>();

	/// <summary>
	/// A pack whose costumes are mostly owned is not offered any more.
	/// </summary>
	public bool TooManyUnlockedCostumes
	{
		get { return Costumes.FindAll(c => c && c.IsBought).Count * 2 > Costumes.Count; }
	}

	public bool OfferShownAlready
	{
		get { return PlayerPrefsManager.GetBool("PackItem.OfferShown." + Id); }
		set { PlayerPrefsManager.SetBool("PackItem.OfferShown." + Id, value); }
	}
}
