using System;
using System.Collections.Generic;
using UnityEngine;

namespace elbeRo.Database
{
	/// <summary>
	/// Finds database assets by type. A database is an asset in Resources; the first one assignable
	/// to the asked type is loaded once and kept.
	/// </summary>
	public static class RuntimeDatabaseManager
	{
		private static readonly Dictionary<Type, UnityEngine.Object> databases = new Dictionary<Type, UnityEngine.Object>();

		public static bool TryGetDatabase<T>(out T database) where T : class
		{
			UnityEngine.Object found;
			if(!databases.TryGetValue(typeof(T), out found) || !found)
			{
				UnityEngine.Object[] assets = Resources.LoadAll(string.Empty, typeof(T));
				found = assets.Length > 0 ? assets[0] : null;
				databases[typeof(T)] = found;
			}
			database = found ? found as T : null;
			return database != null;
		}
	}
}
