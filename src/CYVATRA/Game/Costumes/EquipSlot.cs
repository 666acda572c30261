using System;
using UnityEngine;

namespace CYVATRA.Game.Costumes
{
    /// <summary>
    /// Represents a workspot to store an equipped item
    /// </summary>
    [Serializable]
    public class EquipSlot
    {
        /// <summary>
        /// Initializes a new EquipSlot
        /// </summary>
        /// <param name="type">The type of the EquipSlot</param>
        public EquipSlot(EquipSlotType type)
        {
            // Only the type is set here, so a slot built this way has no container and accepts no
            // item.
            slotType = type;
        }

        [SerializeField]
        EquipSlotType slotType;     //< What type of item is this slot for

        /// <summary>
        /// Gets the type of the EquipSlot
        /// </summary>
        public EquipSlotType SlotType
        {
            get
            {
                return slotType;
            }
        }

        [SerializeField]
        Transform container;        //< Where in the hierarchy the item will be moved on equip

        /// <summary>
        /// Gets the transform the item will be moved to on equip
        /// </summary>
        public Transform Container
        {
            get
            {
                return container;
            }
        }

        /// <summary>
        /// Checks if this slot is available for an item
        /// </summary>
        /// <param name="item">The item to check for</param>
        /// <returns>True, if the slot supports the type of item</returns>
        public bool IsSlotAvailableForItem(EquipableItem item)
        {
            var SlotsForCategory = EquipCategoryNode.GetPossibleSlotTypes(item.Category);
            // All three must hold: the item names this slot, a placement container exists, and the
            // item's category lists this slot type. Unity's null comparison also treats a
            // destroyed container as missing.
            return SlotType == item.ItemSlot && Container != null && SlotsForCategory.Contains(SlotType);
        }
    }
}
