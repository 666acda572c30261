/*
 * Non-consumable store item with optional prices and coin gift, and never a costume gift.
 */
using UnityEngine;

public class CYVATRALevelEditorIAPItem : MDSIAPItem {

	public CYVATRALevelEditorIAPItem(int iosPrice = 0, int googlePrice = 0, int coinGift = 0) 
		: base(iosPrice,googlePrice,coinGift, 0) {
	}
	
	public override bool IsConsumable {
		get {
			return false;
		}
	}
}
