namespace CYVATRA.Show
{
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;
	using TypeReferences;

	using Level;

	using elbeRo.Database;

	/// <summary>
	/// A database for <see cref="ShowSettings"/>. Use this class to retrieve a specific <see cref="ShowSettings"/>.
	/// </summary>
	public class ShowDatabase : AbstractGenericObjectDatabase<ShowSettings>
	{
		/// <summary>
		/// A data container that connects a <see cref="AbstractLevelData"/> with a <see cref="ShowSettings"/>.
		/// </summary>
		[System.Serializable]
		public struct ShowMapping
		{
			/// <summary>
			/// Only concrete subclasses of PlayableLevelData can be picked as the level type.
			/// </summary>
			[ClassExtends(typeof(PlayableLevelData), Grouping = ClassGrouping.ByNamespace, AllowAbstract = false)]
			public ClassTypeReference levelType;
			public ShowSettings showSettings;
		}

		[SerializeField]
		private List<ShowMapping> showMappings = null;
		/// <summary>
		/// Provided for debug purposes only!
		/// </summary>
		/// <value>
		/// The show mappings.
		/// </value>
		public List<ShowMapping> ShowMappings
		{
			get { return showMappings; }
		}

		/// <summary>
		/// Gets the show associated with the specified <paramref name="level"/>.
		/// </summary>
		public static ShowSettings GetShow(AbstractLevelData level)
		{
			AbstractGenericObjectDatabase<ShowSettings> database;
			// Returns null when no ShowSettings database is registered.
			if(RuntimeDatabaseManager.TryGetDatabase(out database))
			{
				var showDatabase = database as ShowDatabase;
				// The match is on the exact runtime type, so a subclass does not match its base
				// level's mapping. With no match, FirstOrDefault returns a default struct whose
				// showSettings is null.
				return showDatabase.ShowMappings.FirstOrDefault((show) => show.levelType.Type == level.GetType()).showSettings;
			}
			return null;
		}

		/// <summary>
		/// Find the first show that matches the specified predicate.
		/// </summary>
		public static ShowSettings GetShow(System.Predicate<ShowSettings> predicate)
		{
			AbstractGenericObjectDatabase<ShowSettings> database;
			if(RuntimeDatabaseManager.TryGetDatabase(out database))
			{
				var showDatabase = database as ShowDatabase;
				// Returns the first show the predicate accepts, or whatever FindFirst gives when
				// none match.
				var show = showDatabase.FindFirst(predicate);
				return show;
			}
			return null;
		}
	}
}
