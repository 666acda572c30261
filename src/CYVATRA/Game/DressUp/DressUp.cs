using System.Collections.Generic;
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;

namespace CYVATRA.Game.DressUp
{
    /// <summary>
    /// The dress-up items and what the current costume wears, one item per category.
    /// </summary>
    public static class DressUp
    {
        public static List<DressUpItem> GetAllItems()
        {
            return EquipableItemDatabase.GetAllItems().ConvertAll(i => (DressUpItem)i);
        }

        public static List<DressUpItem> GetOwnedItems()
        {
            return GetAllItems().FindAll(i => i.IsUnlocked);
        }

        public static EquipableItem GetEquippedItem(EquipCategory category)
        {
            return CostumeEquip.GetEquippedItem(CostumeManager.SelectedCostumeID, category);
        }

        /// <summary>
        /// Puts an owned item on the current costume; equipping the worn item again takes it off.
        /// </summary>
        public static bool ToggleEquip(EquipableItem item)
        {
            if (!item || !item.IsUnlocked)
                return false;
            bool worn = GetEquippedItem(item.Category) == item;
            CostumeEquip.SetEquippedItem(CostumeManager.SelectedCostumeID, item.Category, worn ? null : item);
            return true;
        }
    }
}
