/*
 * Static lookups over the EquipableItem database found through Data.TryGetDatabase. When no
 * database is registered they return null or an empty list instead of throwing.
 */
using System.Collections.Generic;
using elbeRo.Database;

namespace CYVATRA.Game.Costumes
{
    public class EquipableItemDatabase : AbstractDatabase<EquipableItem>
    {
        /// <summary>
        /// Null for an empty id or an id no item has.
        /// </summary>
        public static EquipableItem GetItemByGUID(string guid)
        {
            EquipableItemDatabase database;
            EquipableItem item;
            if (!string.IsNullOrEmpty(guid) && Data.TryGetDatabase(out database) && database.TryGetAsset(guid, out item))
            {
                return item;
            }
            return null;
        }

        public static List<EquipableItem> GetAllItems()
        {
            EquipableItemDatabase database;
            // FindAll with an always-true predicate returns every item as a new list.
            return Data.TryGetDatabase(out database) ? database.FindAll(i => true) : new List<EquipableItem>();
        }
    }
}
