using System;
using System.Collections.Generic;
using elbeRo.Pooling;
using UnityEngine;

namespace CYVATRA.Game.Costumes
{
    /// <summary>
    /// The slots of one equip category on a costume, and the one item instance spawned into them.
    /// </summary>
    [Serializable]
    public class EquipCategoryNode
    {
        [SerializeField]
        private EquipCategory category;

        [SerializeField]
        private List<EquipSlot> slots = new List<EquipSlot>();

        [NonSerialized]
        private GameObject itemInstance;

        public EquipCategoryNode(EquipCategory category)
        {
            this.category = category;
        }

        public EquipCategory Category { get { return category; } }

        /// <summary>
        /// Which slot types items of a category may use.
        /// </summary>
        public static List<EquipSlotType> GetPossibleSlotTypes(EquipCategory category)
        {
            switch (category)
            {
                case EquipCategory.Hat:
                    return new List<EquipSlotType> { EquipSlotType.Head };
                case EquipCategory.Trail:
                    return new List<EquipSlotType> { EquipSlotType.Body, EquipSlotType.Fin };
                default:
                    return new List<EquipSlotType> { EquipSlotType.Neck, EquipSlotType.Glasses, EquipSlotType.Beard, EquipSlotType.Other };
            }
        }

        public Transform GetContainerForSlotType(EquipSlotType slotType)
        {
            EquipSlot slot = slots.Find(s => s.SlotType == slotType);
            return slot != null ? slot.Container : null;
        }

        /// <summary>
        /// Replaces the category's item; a null item, or one no slot here takes, leaves it empty.
        /// </summary>
        public void SpawnItemInstance(EquipableItem item)
        {
            ClearItemInstance();

            if (item == null || !item.Prefab)
                return;

            EquipSlot slot = slots.Find(s => s.IsSlotAvailableForItem(item));
            if (slot != null)
            {
                itemInstance = GameObjectPool.Instantiate(item.Prefab, slot.Container);
            }
        }

        public void ClearItemInstance()
        {
            if (itemInstance)
            {
                GameObjectPool.ReturnToPool(itemInstance);
            }
            itemInstance = null;
        }

        /// <summary>
        /// One slot for each slot type of the category, no others.
        /// </summary>
        public void FixEquipSlots()
        {
            List<EquipSlotType> types = GetPossibleSlotTypes(category);
            slots.RemoveAll(s => s == null || !types.Contains(s.SlotType));
            foreach (EquipSlotType type in types)
            {
                if (!slots.Exists(s => s.SlotType == type))
                    slots.Add(new EquipSlot(type));
            }
        }
    }
}
