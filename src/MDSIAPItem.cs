using UnityEngine;

/// <summary>
/// Base for store items. The two prices are kept separately per store, and the gifts are granted
/// together with the purchase; zero means no gift.
/// </summary>
public abstract class MDSIAPItem {

	public int GiftCoins {get; private set;}
	public int GiftCostumeId {get; private set;}

	public int IosPrice {get; private set;}
	
	public int GooglePrice {get; private set;}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="MDSIAPItem"/> is consumable.
	/// </summary>
	/// <value><c>true</c> if is consumable; otherwise, <c>false</c>.</value>
	public abstract bool IsConsumable{get;}

	/// <summary>
	/// Arguments are ordered as ios, google, coins, costume, and every subclass passes them in that
	/// order.
	/// </summary>
	public MDSIAPItem (int iosPrice = 0, int googlePrice = 0, int giftCoins = 0, int giftCostumeId = 0){
		IosPrice = iosPrice;
		GooglePrice = googlePrice;
		GiftCostumeId = giftCostumeId;
		GiftCoins = giftCoins;
	}
}
