using System.Collections.Generic;
using UnityEngine;

using elbeRo;
using elbeRo.Database;
using elbeRo.Extensions;
using elbeRo.StateMachine;

using CYVATRA.Events.Level;
using CYVATRA.Game.Dolphin;
using CYVATRA.Platform.IAP;
using CYVATRA.Show;
using CYVATRA.Show.Tricks;
using CYVATRA.Score;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using CYVATRA.World;
using System;
using elbeRo.Singleton;
using elbeRo.EventSystems;
using CYVATRA.Shop;
using CYVATRA.Platform;


namespace CYVATRA.Level
{
	/// <summary>
	/// A level manager that starts, looses, wins or cancels a level.
	/// </summary>
	[AddComponentMenu("CYVATRA/Level/LevelManager")]
	public static class LevelManager
	{
		/// <summary>
		/// The first level that is pending unlock.
		/// </summary>
		public static AbstractLevelData FirstPendingUnlockLevel
		{
			get
			{
				return LevelDatabase.FindLevel<AbstractLevelData>((l) => l.IsPendingUnlock);
			}
		}

		/// <summary>
		/// The last unlocked level.
		/// </summary>
		public static AbstractLevelData LastUnlockedLevel
		{
			get
			{ 
				AbstractWorld currentWorld = WorldManager.CurrentWorld; 
				if(currentWorld is LevelWorld)
				{
					AbstractLevelData result = (currentWorld as LevelWorld).LevelDataList.FindLastOrDefault((l) => !l.IsPendingUnlock && l.IsUnlocked);
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// The level controller that is executing the current level logic.
		/// </summary>
		/// <value>The current level controller.</value>
		public static PlayableLevelController CurrentLevelController
		{
			get; private set;
		}

		/// <summary>
		/// Activated when the last level was finished, won or lost. Is used to fork the navigation back to the level grid state.
		/// </summary>
		public static bool LastLevelFinished
		{
			get; set;
		}

		/// <summary>
		/// The current selected level. Is used to determine the current level in selector layouts.
		/// </summary>
		public static AbstractLevelData CurrentSelectedLevel
		{
			get; set;
		}

		/// <summary>
		/// The last played level.
		/// </summary>
		public static AbstractLevelData LastPlayedLevel
		{
			get; private set;
		}

		/// <summary>
		/// The current level result.
		/// </summary>
		public static PlayableLevelResult CurrentLevelResult
		{
			get; set;
		}

		/// <summary>
		/// Starts a specific level.
		/// </summary>
		public static void StartLevel(PlayableLevelData level, System.Action onComplete = null)
		{
			ScoreManager.ResetScore();            
			CurrentLevelResult = null;
            // The handler removes itself once a show stops, so each start adds exactly one
            // subscription; it is added before the running show is stopped so that stop also
            // disposes the previous controller.
            ShowRuntimeManager.OnShowStopped += HandleShowStopped;
			if(ShowRuntimeManager.CurrentShowRuntime)
			{
				// Stopping raises OnShowStopped, which disposes and clears CurrentLevelController;
				// the new controller is only assigned afterwards so it is not disposed by this
				// stop.
				ShowRuntimeManager.StopCurrentShow();
			}
			// The stop above may have removed the handler; keep exactly one subscription for the
			// new show.
			ShowRuntimeManager.OnShowStopped -= HandleShowStopped;
			ShowRuntimeManager.OnShowStopped += HandleShowStopped;


			// A fresh controller is created on every start; trickset index and state never carry
			// over from a previous run.
			CurrentLevelController = level.GetController();
			if(CurrentLevelController)
			{
                Debug.Log("Start Level - " + level.name);

                CurrentLevelController.StartShowRuntime();
				// Counted only when a controller exists, so failed starts are not recorded as
				// played.
				LocalPlayer.StartedLevelCount++;
			}
			else
			{
				Debug.LogError("Could not start level " + level.name);
			}
		}

		/// <summary>
		/// Cancels the current level.
		/// </summary>
		public static void CancelLevel()
		{
			// Throws if no controller is running, because CancelLevel is called on it without a
			// check.
			CurrentLevelController.CancelLevel();
			ShowRuntimeManager.CancelCurrentShow();
			CYVATRA.Shop.ShopManager.ExitTryOutMode();
		}

		/// <summary>
		/// Restarts the current level.
		/// </summary>
		public static void RestartLevel()
		{
			MonoBehaviourSingleton<UITrainerOverlay>.Instance.HideAll();
			MovieBars.Hide();
			if(MonoBehaviourSingleton<MusicSource>.Instance)
			{
				MonoBehaviourSingleton<MusicSource>.Instance.FadeOut(1);
			}
			// Cancelling the show may clear the controller through HandleShowStopped, so the
			// fallback below restarts from the stored result instead.
			ShowRuntimeManager.CancelCurrentShow();
			ShopManager.ExitTryOutMode();
			if(CurrentLevelController)
			{
				// The level is read before StartLevel, which replaces CurrentLevelController.
				PlayableLevelData level = CurrentLevelController.Level;
				StartLevel(level);
			}
			else if(CurrentLevelResult != null)
			{
				StartLevel(CurrentLevelResult.Level);
			}
		}

		/// <summary>
		/// Releases the controller of the stopped show and unsubscribes, so one StartLevel pairs
		/// with exactly one handled stop.
		/// </summary>
		private static void HandleShowStopped(ShowRuntime show)
		{
			if(CurrentLevelController)
			{
				CurrentLevelController.Dispose();
				CurrentLevelController = null;
			}
            ShowRuntimeManager.OnShowStopped -= HandleShowStopped;
        }

		/// <summary>
		/// Gets a try out level.
		/// </summary>
		public static RegularLevelData GetTryOutLevel()
		{
			List<RegularLevelData> tryOutLevels = new List<RegularLevelData>();
			// Worlds are walked in their display order, so the first match is the earliest
			// unfinished level.
			List<AbstractWorld> orderedWorlds = WorldManager.OrderedWorlds.FindAll((w) => w is LevelWorld);
			for(int j = 0; j < orderedWorlds.Count; j++)
			{
				LevelWorld world = orderedWorlds[j] as LevelWorld;
				if(world.IsUnlocked)
				{
					for(int i = 0; i < world.LevelDataList.Count; i ++)
					{
						AbstractLevelData level = world.LevelDataList[i];
						// Level 1 is never offered, and only levels below three stars count, so
						// fully starred levels are skipped.
						if(level is RegularLevelData && level.IsUnlocked && level.LevelId > 1 && (level as RegularLevelData).WonStars < 3)
						{
							tryOutLevels.Add(level as RegularLevelData);
						}
					}
				}
			}

			RegularLevelData result = tryOutLevels.Count > 0 ? tryOutLevels[0] : null;

			// Falls back to the last played level, again excluding level 1; the result is null if
			// neither applies.
			if(result == null && LastPlayedLevel is RegularLevelData && LastPlayedLevel.LevelId > 1)
			{
				result = LastPlayedLevel as RegularLevelData;
			}

			return result;
		}

		/// <summary>
		/// Pend unlock a level.
		/// </summary>
		public static void PendUnlockLevel(AbstractLevelData level, bool updateGrid = true)
		{
			// Levels that are already unlocked or cannot be unlocked are ignored, so repeated
			// calls send no duplicate event.
			if(level.CanBeUnlocked && !level.IsUnlocked)
			{
				level.IsPendingUnlock = true;
				AbstractSingleton<EventSystem>.Instance.SendEvent<UnlockLevelEvent<AbstractLevelData>>((@event) => 
				{ 
					@event.Level = level; 
					@event.UpdateGrid = updateGrid;
				});
			}
		}

		/// <summary>
		/// Unlocks a specific level.
		/// </summary>
		public static void UnlockLevel(AbstractLevelData level, bool notify = true)
		{
			// The pending flag is cleared even when the level is not unlocked here, so a pending
			// level never stays pending after this call.
			level.IsPendingUnlock = false;
			if(level.CanBeUnlocked && !level.IsUnlocked)
			{
				level.IsUnlocked = true;
				if(notify)
				{
					AbstractSingleton<EventSystem>.Instance.SendEvent<UnlockLevelEvent<AbstractLevelData>>((@event) => 
					{ 
						@event.Level = level; 
						@event.UpdateGrid = true; 
					});
				}
			}
		}

		/// <summary>
		/// returns the next level after this level.
		/// </summary>
		/// <param name="level">Current level.</param>
		/// <returns>The next level after level.</returns>
		public static AbstractLevelData GetNextLevel(AbstractLevelData level)
		{
			// Neighbours are found by consecutive LevelId across the whole database, not by world,
			// and only visible levels count; the result is null at either end.
			return LevelDatabase.FindLevel<AbstractLevelData>((l) => l.IsVisible && l.LevelId == level.LevelId + 1);
		}

		/// <summary>
		/// Returns the previous level of this level.
		/// </summary>
		/// <param name="level">Current level.</param>
		/// <returns>The previous level.</returns>
		public static AbstractLevelData GetPreviousLevel(AbstractLevelData level)
		{
			return LevelDatabase.FindLevel<AbstractLevelData>((l) => l.IsVisible && l.LevelId == level.LevelId - 1);
		}

		/// <summary>
		/// Returns the level with the specified level ID.
		/// </summary>
		/// <param name="levelId">Level identifier.</param>
		public static AbstractLevelData GetLevel(int levelId)
		{
			return LevelDatabase.FindLevel<AbstractLevelData>((l) => l.LevelId == levelId);
		}

		/// <summary>
		/// Unlocks all levels.
		/// </summary>
		public static void UnlockAllLevel()
		{
			List<AbstractLevelData> levels = LevelDatabase.GetAllLevel<AbstractLevelData>();

			for(int i = 0; i < levels.Count; i++)
			{
				// Passes notify false so unlocking everything sends no per-level events.
				UnlockLevel(levels[i], false);
			}
		}
	}
}
