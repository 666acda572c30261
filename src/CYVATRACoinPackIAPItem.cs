/*
 * Consumable store item granting NumCoins at two platform prices with no gifts; only the
 * four-argument constructor can mark it as an offer.
 */
using UnityEngine;

public class CYVATRACoinPackIAPItem : MDSIAPItem
{
	public int NumCoins { get; private set; }

	public CYVATRACoinPackIAPItem (int numCoins, int iosPrice, int googlePrice) : base(iosPrice, googlePrice,0,0){
		
		NumCoins = numCoins;
		// The three-argument form always leaves IsOffer false.
		IsOffer = false;
	}

	public CYVATRACoinPackIAPItem (int numCoins, int iosPrice, int googlePrice, bool isOffer) : base(iosPrice,googlePrice,0,0)
	{
		
		NumCoins = numCoins;
		IsOffer = isOffer;
	}

	public override bool IsConsumable {
		get {
			return true;
		}
	}

	public bool IsOffer { get; private set; }
}
