/*
 * Non-consumable store item naming a PowerUp value, with optional prices and coin gift and no
 * costume gift.
 */
using UnityEngine;

using CYVATRA.PowerUp;

public class CYVATRAPowerUpIAPItem : MDSIAPItem
{
	public PowerUp PowerUpId {get; private set;}
	
	public CYVATRAPowerUpIAPItem(PowerUp powerUpId, int iosPrice = 0, int googlePrice = 0, int coinGift = 0) : base(iosPrice,googlePrice,coinGift, 0) {
		
		PowerUpId = powerUpId;
	}
	
	public override bool IsConsumable {
		get {
			return false;
		}
	}
}
