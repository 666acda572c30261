/*
 * Static lookups over the CostumeItem database, which each call fetches again through
 * Data.TryGetDatabase. When that database is unavailable, GetCostumeItem returns null and
 * GetAllItems returns a new empty list, so callers never receive a null list.
 */
using System.Collections.Generic;
using elbeRo.Database;

namespace CYVATRA.Game.Costumes
{
    public class CostumeDatabase : AbstractDatabase<CostumeItem>
    {
        public static CostumeItem GetCostumeItem(int costumeId)
        {
            AbstractDatabase<CostumeItem> costumes;

            if (Data.TryGetDatabase(out costumes))
            {
                var costume = costumes.FindFirst(item => item.CostumeId == costumeId);
                return costume;
            }

            return null;
        }

        public static List<CostumeItem> GetAllItems()
        {
            AbstractDatabase<CostumeItem> costumes;

            if (Data.TryGetDatabase(out costumes))
            {
                // The predicate that is always true makes FindAll return every item.
                return costumes.FindAll(i => true);
            }

            return new List<CostumeItem>();
        }
    }
}
