/*
 * Non-consumable store item with two platform prices and no gifts.
 */
using UnityEngine;

public class CYVATRACoinDoublerIAPItem : MDSIAPItem {

	public CYVATRACoinDoublerIAPItem(int iosPrice, int googlePrice) : base(iosPrice, googlePrice, 0, 0){
	}

	public override bool IsConsumable {
		get {
			return false;
		}
	}
}
