/*
 * Draws an immediate-mode debug panel, shown under the tab name "Level". A tester picks a world,
 * then one of its playable levels, and changes their lock state, stars and unlock flags. OnGUI
 * rebuilds the whole layout on every GUI pass, so the picks live in the instance fields world and
 * level. Scroll positions and the details toggle are static instead. The level list appears only
 * once the selected world is unlocked and is a LevelWorld, and the level panel only once a level
 * has been picked. The bottom controls act on whichever level controller is currently running.
 */
using UnityEngine;
using elbeRo.Debugging;
using System.Collections.Generic;
using System.Linq;
using CYVATRA.World;
using CYVATRA.Level;
using CYVATRA.Events.Level;
using elbeRo.Debugging.Console;
using elbeRo.EventSystems;
using elbeRo.Pooling;
using elbeRo.Singleton;
using System.Reflection;
using GUIUtility = elbeRo.Debugging.GUIUtility;

namespace CYVATRA.DebugConsole
{
	public class LevelConsole : AbstractConsole
	{
		/// <summary>
		/// Static, so these scroll offsets persist across GUI passes and are shared by every
		/// LevelConsole instance.
		/// </summary>
		private static Vector2 scrollPosition;
		private static Vector2 worldsScrollPos;
		private static Vector2 levelListScrollPos;
		/// <summary>
		/// These combo boxes keep the selected index between calls of LevelField and WorldField.
		/// </summary>
		static ComboBox worldComboBox = new ComboBox();
		static ComboBox levelComboBox = new ComboBox();
		private static bool showLevelDetails = false;
		
		private string levelName = string.Empty;
		private string worldName = string.Empty;
		/// <summary>
		/// These values are edited in the panel and written to cloud save only when "Apply to
		/// Level" is pressed. They are never read back from the selected level.
		/// </summary>
		private int levelStars = 3;
		private bool unlockedLevel = true;
		/// <summary>
		/// These stay null until a button in the matching list is clicked, and while null they hide
		/// the panels that depend on them.
		/// </summary>
		private AbstractLevelData level;
		private AbstractWorld world;
		/// <summary>
		/// Finish Level pushes this satisfaction value to the audience.
		/// </summary>
		private int audience = 100;
		
		public LevelConsole ()
		{
		}
		
		public override string Name {
			get {
				return "Level";
			}
		}
		
		public override void OnGUI ()
		{
			DrawLevelGUI();
			
		}

		private void DrawLevelGUI()
		{	
			
			// A quarter of the screen width, used for both the world list and the world controls
			// column. Together they take half the screen and the level panel gets the rest.
			int halfWidth = Screen.width / 4;

			// The defaults are saved so each tinted button below can restore them. Without the
			// restore, the tint would carry over into later controls.
			Color oldBg = GUI.backgroundColor;
			Color oldContent = GUI.contentColor;
			
			using (new GUILayout.VerticalScope()) {


				using (new GUILayout.HorizontalScope()) {

					worldsScrollPos = GUILayout.BeginScrollView(worldsScrollPos, GUILayout.Width(halfWidth));

					var w = WorldManager.OrderedWorlds;
					for (int i = 0; i < w.Count; i++) {

						// Unlocked worlds are green and locked ones red, and yellow text marks the
						// selected world.
						GUI.backgroundColor = w[i].IsUnlocked ? Color.green: Color.red;
						GUI.contentColor = w[i] == world ? Color.yellow : oldContent;
						if (GUILayout.Button(w[i].name)) {
							world = w[i];
						}
						GUI.contentColor = oldContent;
						GUI.backgroundColor = oldBg;
					}

					GUILayout.EndScrollView();

					// draw world control
					if (world) {


						using (new GUILayout.VerticalScope(GUILayout.Width(halfWidth))) {

							if (GUILayout.Button("Unlock World")) {
								WorldManager.UnlockWorld(world);
							}

							if (GUILayout.Button("Lock World")) {
								// Locking only clears the flag, while unlocking goes through
								// WorldManager.
								world.IsUnlocked = false;
							}
							if (GUILayout.Button("World Pending Unlock")) {
								world.IsPendingUnlock =true;
							}

							GUIUtility.DrawSeparator();

							// level list
							if (world.IsUnlocked && world is LevelWorld) {
								
								levelListScrollPos = GUILayout.BeginScrollView(levelListScrollPos);
								var l = (world as LevelWorld).LevelDataList;
								for (int i = 0; i < l.Count; i++) {
									// Only playable level data gets a button, and other entries in
									// the list are skipped.
									if (l[i] is PlayableLevelData) {
										GUI.backgroundColor = l[i].IsUnlocked ? Color.green: Color.red;
										GUI.contentColor = l[i] == level ? Color.yellow : oldContent;
										if (GUILayout.Button(l[i].name)) {
											level = l[i];
										}
										GUI.contentColor = oldContent;
										GUI.backgroundColor = oldBg;
									}
								
								}
								GUILayout.EndScrollView();
							}
						}
					}

					GUIUtility.DrawSeparator(true);

					using (new GUILayout.VerticalScope()) {


						scrollPosition = GUILayout.BeginScrollView(scrollPosition);
						if (level) {

							if (GUILayout.Button("Unlock Level")) {
								LevelManager.UnlockLevel(level);
							}

							if (GUILayout.Button("Lock Level")) {
								level.IsUnlocked = false;
								// Besides clearing the flag, this sends a LockLevelEvent taken
								// from the object pool, whose Level the initializer lambda sets to
								// the selected level.
								AbstractSingleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<LockLevelEvent<AbstractLevelData>>((LockLevelEvent<AbstractLevelData> e) => { e.Level = level; }));

							}
							if (GUILayout.Button("Unlock Level Pending")) {
								LevelManager.PendUnlockLevel(level);
							}
							if (GUILayout.Button("Reset Level Stars")) {
								// Won stars exist only on RegularLevelData, so for other playable
								// levels this button changes nothing.
								if (level is RegularLevelData) {
									(level as RegularLevelData).WonStars = 0;
								}
							}
							this.levelStars = GUIUtility.IntField("Level Stars", levelStars);
							this.unlockedLevel = GUILayout.Toggle(unlockedLevel, "Unlocked");

							if (GUILayout.Button("Apply to Level")) {
								// Each key is a prefix plus the level id, so LevelId 7 gives
								// "LevelStars7". The merge callback returns the local target
								// value, so the console's value wins over any cloud value.
								CloudSave.SetInt("LevelStars"+level.LevelId, levelStars, (int target, int cloud) => { return target;});
								CloudSave.SetBool("LevelUnlocked"+level.LevelId, unlockedLevel, (bool target, bool cloud) => { return target;});
							}


							showLevelDetails = GUILayout.Toggle(showLevelDetails, "Show Details");
							if (showLevelDetails) {
								// The flags limit reflection to public instance members declared
								// on the level's own type, not inherited ones.
								GUIUtility.DrawProperties(level, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
							}
						}
		
						GUILayout.EndScrollView();
					}
				}
				
				

				GUIUtility.DrawSeparator();
			
				if (GUILayout.Button("Unlock All Worlds & Levels")) {
					WorldManager.UnlockAllWorlds ();
					LevelManager.UnlockAllLevel();
				}
				
				GUILayout.FlexibleSpace();


				// These controls appear only while a level controller exists.
				if (LevelManager.CurrentLevelController) {
					using (new GUILayout.HorizontalScope()) {

						audience = GUIUtility.IntField("Audience:", audience);

						if (GUILayout.Button("Finish Level")) {
							// The satisfaction is set before FinishShow, so the show ends with the
							// entered audience value.
							CYVATRA.Show.Audience.Instance.Satisfaction = audience;

							CYVATRA.Show.ShowRuntimeManager.CurrentShowRuntime.FinishShow();
						}

						if (GUILayout.Button("Finish Current Trickset"))
						{
							// The objective collection can be null, and it is marked completed
							// only when present.
							if (LevelManager.CurrentLevelController.CurrentTricksetRuntime.ObjectiveCollection != null)
							{
								LevelManager.CurrentLevelController.CurrentTricksetRuntime.ObjectiveCollection.IsCompleted = true;
							}
						}
					}

				}
			}
		}
		
		/// <summary>
		/// This returns the name picked in the level combo box, with levels ordered by LevelId. For
		/// example, ids 3 and 1 list the id-1 level first. It returns null for a null or empty
		/// array.
		/// </summary>
		private string LevelField(string name, AbstractLevelData[] level, params GUILayoutOption[] options)
		{
			string[] levelNames = null;
			if (level != null) {
				levelNames = (from t in level orderby t.LevelId select t.name).ToArray();
				return levelNames.Length > 0 ? levelNames[levelComboBox.List(levelNames[levelComboBox.SelectedIndex], levelNames, null)] : null; 
			}
			return null;
		}
		
		/// <summary>
		/// This works the same way for worlds, ordered by WorldId, and returns null for a null or
		/// empty array.
		/// </summary>
		private string WorldField(string name, AbstractWorld[] worlds, params GUILayoutOption[] options)
		{
			string[] worldNames = null;
			if (worlds != null) {
				worldNames = (from t in worlds orderby t.WorldId select t.name).ToArray();
				return worldNames.Length > 0 ? worldNames[worldComboBox.List(worldNames[worldComboBox.SelectedIndex], worldNames, null)] : null; 
			}
			return null;
		}
		
	}
}
