/*
 * Non-consumable store item for one costume id with an optional coin gift; its limited-item id
 * defaults to -1 and stays publicly settable.
 */
using UnityEngine;

public class CYVATRALimitedItemIAPItem : MDSIAPItem
{
	
	public int CostumeId {get; private set;}
	
	public CYVATRALimitedItemIAPItem(int costumeId, int iosPrice = 0, int googlePrice = 0, int coinGift = 0, int limitedItemId = -1) : base(iosPrice,googlePrice,coinGift, 0) {
		CostumeId = costumeId;
		LimitedItemId = limitedItemId;
	}
	
	public override bool IsConsumable {
		get {
			return false;
		}
	}

	public int LimitedItemId {
		get;
		set;
	}
}
