using System.Collections.Generic;
using CYVATRA.Level;
using CYVATRA.LevelEditor.Level;
using CYVATRA.LevelEditor.World;
using CYVATRA.World;

namespace CYVATRA.LevelEditor
{
	/// <summary>The level editor's way into play: the editor world's custom level filled from a saved level and started.</summary>
	public static partial class Utilities
	{
		/// <summary>The world entry of the level editor, holding the custom level.</summary>
		public static LevelEditorWorld LevelEditorWorld
		{
			get
			{
				List<LevelEditorWorld> worlds = WorldDatabase.GetWorldsOfType<LevelEditorWorld>();
				return worlds != null && worlds.Count > 0 ? worlds[0] : null;
			}
		}

		static partial void StartLevel(SaveData level)
		{
			CustomLevelData customLevel = LevelEditorWorld.CustomLevel;
			LoadLevel(customLevel, level);
			LevelManager.StartLevel(customLevel);
		}
	}
}
