/*
 * Static helpers over the runtime trickset database look up tricksets by id, list the ids of
 * tricksets of a given type, and draw a random subset of those ids. Each helper asks
 * RuntimeDatabaseManager for the database on every call. When no database is registered, each
 * helper returns an empty list, so callers never get null from them.
 */
using elbeRo.Database;
using elbeRo.Extensions;
using CYVATRA.Show.Tricks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CYVATRA.Level
{
    public class TricksetDatabase : AbstractGenericObjectDatabase<AbstractTrickset>
    {
        /// <summary>
        /// One entry is added per id, in idList order, using the first trickset whose Id matches,
        /// so result index i belongs to idList[i].
        /// </summary>
        public static List<T> GetTricksetsWithIds<T>(List<string> idList) where T:AbstractTrickset
        {
            List<T> tricksetList = new List<T>();
            AbstractGenericObjectDatabase<T> tricksetDatabase;
            if(elbeRo.Database.RuntimeDatabaseManager.TryGetDatabase(out tricksetDatabase))
            {
                for (int i = 0; i < idList.Count; i++)
                {
                    tricksetList.Add(tricksetDatabase.FindFirst(trickset => trickset.Id == idList[i]));
                }
            }
            return tricksetList;
        }

        public static List<string> GetRandomTricksetIds<T>(int count)
        {
            List<string> tricksets = GetAvailableTricksetIds<T>();
            tricksets.Shuffle();
            // The request is clamped to what exists: asking for 5 ids when only 3 are available
            // returns all 3, in shuffled order.
            count = Mathf.Min(count, tricksets.Count);
            return tricksets.GetRange(0, count);
        }

        public static List<string> GetAvailableTricksetIds<T>()
        {
            List<string> availableTricksets = new List<string>();
            AbstractGenericObjectDatabase<AbstractTrickset> tricksetDatabase;
            if (RuntimeDatabaseManager.TryGetDatabase(out tricksetDatabase))
            {
                // `is T` also matches subclasses of T, unlike the Type overload below, which needs
                // an exact type match.
                availableTricksets = tricksetDatabase.FindAll(trickset => trickset is T).Select(t => t.Id).ToList();
            }
            return availableTricksets;
        }

        public static List<string> GetAvailableTricksetIds(Type type)
        {
            List<string> availableTricksets = new List<string>();
            AbstractGenericObjectDatabase<AbstractTrickset> tricksetDatabase;
            if (RuntimeDatabaseManager.TryGetDatabase(out tricksetDatabase))
            {
                availableTricksets = tricksetDatabase.FindAll(trickset => trickset.GetType() == type).Select(t => t.Id).ToList();
            }
            return availableTricksets;
        }
    }
}
