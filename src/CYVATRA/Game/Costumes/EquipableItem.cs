using CYVATRA.Game.DressUp;
using UnityEngine;

namespace CYVATRA.Game.Costumes
{
    /// <summary>
    /// A dress-up item put on a costume: one category (hat, trail, fun), the slot it sits in and
    /// the prefab spawned there.
    /// </summary>
    public class EquipableItem : DressUpItem
    {
        [SerializeField]
        private EquipCategory category;

        [SerializeField]
        private EquipSlotType itemSlot;

        [SerializeField]
        private GameObject prefab;

        public EquipCategory Category { get { return category; } }

        public EquipSlotType ItemSlot { get { return itemSlot; } }

        public GameObject Prefab { get { return prefab; } }
    }
}
