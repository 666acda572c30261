/*
 * Keeps which item is worn in each equip slot as a map from slot to item id, saved by both
 * Json.NET and Unity serialization. Ids are turned back into items through the item database on
 * each lookup, so only the id is stored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using CYVATRA.Game.Costumes;

namespace CYVATRA.Game.Costumes
{
    [Serializable]
    public class EquipRecord
    {
        #region Serialized Variables
        [JsonProperty]
        [SerializeField]
        private Dictionary<EquipSlotType, string> equippedItems = new Dictionary<EquipSlotType, string>(); 
        #endregion

        #region Properties
        [JsonIgnore]
        public bool Initialized
        {
            get
            {
                // True only when at least one slot key exists; a slot cleared by RemoveItem still
                // counts, because its key stays with a null id.
                return equippedItems != null && equippedItems.Count > 0;
            }
        }
        #endregion

        #region Public Functions
        public EquipableItem GetEquippedItem(EquipSlotType slotType)
        {
            if (equippedItems != null && equippedItems.ContainsKey(slotType))
            {
                // The id is resolved on every call; a slot cleared by RemoveItem passes a null id
                // here.
                return EquipableItemDatabase.GetItemByGUID(equippedItems[slotType]);
            }

            return null;
        }

        public void EquipItem(EquipableItem item)
        {
            if (item != null)
            {
                if (equippedItems == null)
                {
                    equippedItems = new Dictionary<EquipSlotType, string>();
                }
                // Assigning by slot key replaces any item already in that slot, so each slot holds
                // at most one item.
                equippedItems[item.ItemSlot] = item.Id;
            }
        }

        public void RemoveItem(EquipSlotType slotType)
        {
            if (equippedItems != null && equippedItems.ContainsKey(slotType))
            {
                // The key is kept and only its id is set to null, so the slot stays listed in
                // ToString and Initialized.
                equippedItems[slotType] = null;
            }
        }

        public override string ToString()
        {
            string result = "Equip Record:\n";

            foreach (var kvp in equippedItems)
            {
                result += string.Format("\t<{0}> : {1}\n", kvp.Key, kvp.Value);
            }

            return result;
        }
        #endregion
    }
}
