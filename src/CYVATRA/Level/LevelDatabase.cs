/*
 * Static helpers that look up level assets in databases registered with RuntimeDatabaseManager.
 * The single-result helpers return null and the list helpers an empty list when no matching
 * database is registered.
 */
using elbeRo.Database;
using elbeRo.EventSystems;
using CYVATRA.Events.Level;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Level
{
	public class LevelDatabase : AbstractGenericObjectDatabase<AbstractLevelData>
	{
		public static T GetLevel<T>(int levelId) where T : AbstractLevelData
		{
			AbstractGenericObjectDatabase<T> database;

			// Asks for a database typed by T itself, whereas GetAllLevel asks for the
			// AbstractLevelData database and filters by type.
			if(RuntimeDatabaseManager.TryGetDatabase(out database))
			{
				return database.FindFirst((T level) => level.LevelId == levelId);
			}

			return null;
		}

		public static List<T> GetAllLevel<T>() where T : AbstractLevelData
		{
            AbstractGenericObjectDatabase<AbstractLevelData> database;

            if (RuntimeDatabaseManager.TryGetDatabase(out database))
            {
                // Keeps only entries of type T, then casts each one.
                return database.FindAll((level) => level is T).ConvertAll((i) => i as T);
            }

            return new List<T>();
		}

		public static T FindLevel<T>(Predicate<T> predicate) where T : AbstractLevelData
		{
			AbstractGenericObjectDatabase<T> database;

			if(RuntimeDatabaseManager.TryGetDatabase(out database))
			{
				// Returns the first level the predicate accepts.
				return database.FindFirst((T level) => predicate(level));
			}

			return null;
		}

		public static List<T> FindAllLevel<T>(Predicate<T> predicate) where T : AbstractLevelData
		{
            AbstractGenericObjectDatabase<T> database;

            if (RuntimeDatabaseManager.TryGetDatabase(out database))
            {
                return database.FindAll((level) => predicate(level as T)).ConvertAll((i) => i as T);
            }

            return new List<T>();
		}
	}
}
