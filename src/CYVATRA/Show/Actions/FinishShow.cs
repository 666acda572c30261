/*
 * Ends a show as a chain of callbacks. Entering records the level result, reports it by event and
 * tracking, and fades the movie bars in. That fade pauses the audience, stops music and fades the
 * camera in. After the camera fade the scene is cleaned up, arena props and unlocks are updated,
 * and the finish menu opens; the action stays unfinished until that menu's activation callback
 * runs.
 */
using elbeRo.Attributes;
using elbeRo.EventSystems;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Events.Level;
using CYVATRA.Level;
using CYVATRA.PowerUp;
using CYVATRA.Score;
using CYVATRA.Shop;
using UnityEngine;

namespace CYVATRA.Show.Actions
{
	[AddComponentMenu("CYVATRA/Show/Finish current Show")]
	public class FinishShow : AbstractShowAction
	{
		#region Variables
		/// <summary>
		/// Menu opened at the very end; its activation callback is the one place this action
		/// finishes.
		/// </summary>
		[WindowField(typeof(Menu))]
		[SerializeField]
		protected string finishMenuName;
		/// <summary>
		/// When false, a passed show never queues the next level for unlocking.
		/// </summary>
		[SerializeField]
		private bool unlockNextLevel = true;
		#endregion
		#region Public Methods
		public override void OnStateEnter() {
			base.OnStateEnter();
			IsFinished = false;

			ScoreManager.StopCombos();

			LevelManager.LastLevelFinished = Runtime.LevelController.Level.IsLastLevel;
			// Computed before the event below, which reads Succeeded from this stored result.
			LevelManager.CurrentLevelResult = Runtime.LevelController.GetLevelResult();

			ShopManager.FinishTryOutMode();

			AbstractSingleton<EventSystem>.Instance.SendEvent<LevelCompletedEvent<PlayableLevelData>>(ev => {
				ev.Level = Runtime.LevelController.Level;
				ev.Succeeded = LevelManager.CurrentLevelResult.Succeeded;
			});

			if(LevelManager.CurrentLevelResult.Succeeded) {
				SelriNex.Unity.Spil.Instance.TrackLevelCompleteEvent(Runtime.LevelController.Level.name);
			}
			else {
				SelriNex.Unity.Spil.Instance.TrackLevelFailedEvent(Runtime.LevelController.Level.name);
			}

			// First link of the chain; OnFinishedShow runs once the bars have faded in, while
			// power-ups and the HUD are shut down right away.
			UI.MovieBars.FadeIn(true, OnFinishedShow);
			MonoBehaviourSingleton<PowerUpManager>.Instance.DisableAllTemporarilyActivePowerUps();
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(UI.Menu.AbstractHUDMenu.CurrentHUD.name);
		}

		private void OnFinishedShow() {
			MonoBehaviourSingleton<Audience>.Instance.Paused = true;
			elbeRo.Audio.AudioManager.StopCategory(elbeRo.Audio.AudioManager.musicCategoryId, false);
			UI.CameraFade.FadeIn(OnFinishFadeFinished);
		}

		private void OnFinishFadeFinished() {			
			// Runs after the camera fade-in completes, so score messages, coins and indicators are
			// removed behind the fade.
			CleanUp();

			FollowPanCYVATRA cam = FollowPanCYVATRA.main;
			if(cam) {
				cam.enabled = false;
				cam.MoveToComplete();
			}
			OnLoadClearLevelFinished();
		}
		#endregion
		#region Private Methods
		private void CleanUp() {
			UI.MovieBars.Hide();
			UI.UIFingerOverlay.Hide(false);
			MonoBehaviourSingleton<UI.Dialogues.UITrainerOverlay>.Instance.HideAll();

			UI.Score.ScoreMessageCYVATRA[] scoreMessages = FindObjectsOfType<UI.Score.ScoreMessageCYVATRA>();
			foreach(UI.Score.ScoreMessageCYVATRA score in scoreMessages)
				elbeRo.Pooling.GameObjectPool.ReturnToPool(score.gameObject);

			Tricks.AbstractCollectibleCoin[] coins = FindObjectsOfType<Tricks.AbstractCollectibleCoin>();
			foreach(Tricks.AbstractCollectibleCoin coin in coins)
				Destroy(coin.gameObject);

			UI.UITargetIndicator[] indicators = FindObjectsOfType<UI.UITargetIndicator>();
			foreach(UI.UITargetIndicator indicator in indicators)
				elbeRo.Pooling.GameObjectPool.ReturnToPool(indicator.gameObject);
		}

		private void OnLoadClearLevelFinished() {
			ArenaProp[] props = FindObjectsOfType<ArenaProp>();
			foreach(ArenaProp prop in props) {
				// Each prop's DisplayComplete flag decides whether it is shown on the completion
				// view.
				if(prop.DisplayComplete)
					prop.Enable();
				else
					prop.Disable();
			}

			AbstractLevelData nextLevel = LevelManager.GetNextLevel(LevelManager.CurrentLevelController.Level);

			// Ad counting and unlocks go by audience satisfaction of 50 or more, not by the stored
			// level result; 50 counts, 49 does not.
			if(MonoBehaviourSingleton<Audience>.Instance.Satisfaction >= 50) {
				// Register a successful level on ads if needed
				if(LevelManager.CurrentLevelController.Level.AllowAds == true) {
					PlayerPrefsManager.SetInt("numWonLevels", PlayerPrefsManager.GetInt("numWonLevels") + 1);
				}

				// Only an existing, still locked next level is queued.
				if(unlockNextLevel && nextLevel && !nextLevel.IsUnlocked)
					CYVATRA.Level.LevelManager.PendUnlockLevel(nextLevel, true);

				World.WorldManager.CheckAllWorldUnlocks();
			}

			UI.CameraFade.FadeOut();
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(finishMenuName,
				() => IsFinished = true,
				MenuDeactivationType.Deactivate);
		}
		#endregion
	}
}
