/*
 * Non-consumable store item for one world id; both prices and both gifts must be passed
 * explicitly.
 */
using UnityEngine;

public class CYVATRAWorldIAPItem : MDSIAPItem {

	public int WorldId {get; private set;}

	public CYVATRAWorldIAPItem(int worldId, int iosPrice, int googlePrice, int coinGift, int costumeGift)
		: base(iosPrice,googlePrice,coinGift,costumeGift) {
		WorldId = worldId;
	}

	public override bool IsConsumable {
		get {
			return false;
		}
	}
}
