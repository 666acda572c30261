/*
 * Non-consumable store item tied to one costume id; prices and both gifts default to zero when
 * omitted.
 */
using UnityEngine;

public class CYVATRACostumeIAPItem : MDSIAPItem {

	public int CostumeId {get; private set;}

	public CYVATRACostumeIAPItem(int costumeId, int iosPrice = 0, int googlePrice = 0, int coinGift = 0, int costumeGift = 0)
		: base(iosPrice,googlePrice,coinGift, costumeGift) {
		CostumeId = costumeId;
	}

	public override bool IsConsumable {
		get {
			return false;
		}
	}
}
