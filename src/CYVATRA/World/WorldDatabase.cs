/*
 * Static lookups over the AbstractWorld database held by RuntimeDatabaseManager; when no such
 * database is registered, a single lookup returns null and the list lookups return an empty list.
 */
using elbeRo.Database;
using System.Collections.Generic;

namespace CYVATRA.World
{
    public class WorldDatabase : AbstractGenericObjectDatabase<AbstractWorld>
    {
        public static AbstractWorld GetWorld(int worldId)
        {
            if (RuntimeDatabaseManager.TryGetDatabase(out AbstractGenericObjectDatabase<AbstractWorld> worldDatabase))
            {
                // Compares only WorldId; with duplicate ids the first match is returned, and null
                // if none matches.
                return worldDatabase.FindFirst(world => world.WorldId == worldId);
            }

            return null;
        }

        public static List<T> GetWorldsOfType<T>() where T : AbstractWorld
        {
            List<T> worlds = new List<T>();

            if (RuntimeDatabaseManager.TryGetDatabase(out AbstractGenericObjectDatabase<AbstractWorld> worldDatabase))
            {
                // Keeps only worlds of type T and casts each one; the empty list above is returned
                // only when no database is found.
                return worldDatabase.FindAll(world => world is T).ConvertAll(world => world as T);
            }

            return worlds;
        }

        public static List<AbstractWorld> GetAllWorlds()
        {
            if (RuntimeDatabaseManager.TryGetDatabase(out AbstractGenericObjectDatabase<AbstractWorld> worldDatabase))
            {
                return worldDatabase.FindAll(world => true).ConvertAll(world => (AbstractWorld)world);
            }

            return new List<AbstractWorld>();
        }
    }
}
