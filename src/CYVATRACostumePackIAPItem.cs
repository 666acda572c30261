/*
 * Non-consumable store item holding a list of costume ids and a pack id that defaults to -1 and
 * stays publicly settable.
 */
using System.Collections.Generic;
using UnityEngine;

public class CYVATRACostumePackIAPItem : MDSIAPItem {
	public List<int> CostumeIds { get; private set;}
	
	public CYVATRACostumePackIAPItem(List<int> costumeIds, int iosPrice = 0, int googlePrice = 0, int packItemId = -1) : base(iosPrice,googlePrice,0, 0) {
		
		// The caller's list reference is stored as given, so later edits to that list show through
		// CostumeIds.
		CostumeIds = costumeIds;
		PackItemId = packItemId;
	}
	
	public override bool IsConsumable {
		get {
			return false;
		}
	}

	public int PackItemId {
		get;
		set;
	}
}
