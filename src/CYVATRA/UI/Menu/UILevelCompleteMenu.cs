/*
 * Level-complete screen. Activation reports one PlayAnyLevel daily-quest step. Proceed runs
 * ContinueToShop, which picks the next menu, counts a played level and may show the daily-quest
 * dialog. LoadMainScene then opens the loading screen, loads MainMenu and activates the chosen
 * menu. Retry restarts the level after the quest dialog. The remove-ads button starts hidden, and
 * its visibility is recomputed whenever a purchase finishes. Event handlers are added in OnEnable
 * and removed in OnDisable.
 */
using System;
using elbeRo.Singleton;
using elbeRo.Attributes;
using elbeRo.EventSystems;
using elbeRo.Localization;
using elbeRo.Audio;
using elbeRo.Utilities;
using elbeRo.UI.Window;
using CYVATRA.Ads;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.Dolphin;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Platform.IAP;
using CYVATRA.Show;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Shop;
using CYVATRA.UI.World;
using CYVATRA.World;
using UnityEngine;
using CYVATRA.Shop;
using SelriNex.Unity;
using SelriNex.Unity.Helpers;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Goals;

namespace CYVATRA.UI.Menu {
	[AddComponentMenu("CYVATRA/UI/UILevelCompleteMenu")]
	public sealed class UILevelCompleteMenu : AbstractLevelCompleteMenu {

		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull]	private FinishScreenBar finishBar;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull][Header("Remove ads")] private GameObject removeAdsButton;
		[SerializeField] private string removeAdsSKU;
		
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull][Header("Veedi")] private GameObject veediSuccess;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull] private Transform normalSuccessTransform;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull] private Transform wideSuccessTransform;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull] private GameObject veediFailure;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull] private Transform normalFailureTransform;
		[SerializeField][elbeRo.AssetVerifier.Attributes.VerifyNotNull] private Transform wideFailureTransform;

		private bool isRequestingAd = false;


		protected override void OnEnable() {
			base.OnEnable();
			isRequestingAd = false;

			// Hidden on every enable. Only HandlePurchaseFinished can show it again.
			NGUITools.SetActive(removeAdsButton, false);
			UIEventListener.Get(removeAdsButton).onClick = HandleRemoveAdsButtonClicked;

			// Removing before adding keeps exactly one subscription even when OnEnable runs
			// repeatedly.
			IAPManager.Instance.OnPurchaseFinished -= HandlePurchaseFinished;
			IAPManager.Instance.OnPurchaseFinished += HandlePurchaseFinished;

			finishBar.OnFinished -= HandleFinishBarDone;
			finishBar.OnFinished += HandleFinishBarDone;
		}

		private void OnDisable() {
			finishBar.OnFinished -= HandleFinishBarDone;
			IAPManager.Instance.OnPurchaseFinished -= HandlePurchaseFinished;
		}

		public override void Activate (Action onComplete)
		{
			// Reported before base activation, so each activation counts as one level played.
			DailyQuestManager.ReportQuestProgress(DailyQuestProgress.Create<LevelGoal>(1).AddParameter("trigger", LevelGoal.TriggerType.PlayAnyLevel));

			base.Activate (delegate {
				if(onComplete != null) {
					onComplete();
				}
			});
		}

		private void LoadMainScene(string nextMenu, bool cameraFade = false) {
			// The tracking call happens only when ads are not all disabled and the level allows
			// them. The scene load follows in either case.
			if(!AdsManager.AllAdsDisabled && LevelManager.CurrentLevelResult.Level.AllowAds) {
				Spil.Instance.TrackPlayerDiesEvent("ignorethisevent");
			}
			HandleInterstitialRequestCompleted(nextMenu, cameraFade);
		}


		private void SetVeediButtonPosition(GameObject veediButton, Transform wide, Transform normal) {
		}

		private void ContinueToShop() {
			PlayableLevelData level = LevelManager.CurrentLevelResult.Level;
			AbstractWorld world = WorldManager.CurrentWorld;

			AbstractLevelData firstPendingUnlockLevel = LevelManager.FirstPendingUnlockLevel;

			string nextMenu = "Shop";
			bool cameraFade = false;

			// Early world-1 progress goes straight to LevelSelect. That covers level 1, or any
			// level where the first pending unlock is level 2. This path skips promotions, the
			// PlayedLevelCount increment and the daily-quest dialog.
			if(world.WorldId == 1 && (level.LevelId == 1 || (firstPendingUnlockLevel && firstPendingUnlockLevel.LevelId == 2))) {
				nextMenu = "LevelSelect";
				LoadMainScene(nextMenu, cameraFade);
				return;
			} else if(ShopManager.TryShowPromotion(ref nextMenu)) {
				cameraFade = true;
			} else if(GameSettings.DressUpEnabled) {
				nextMenu = "DressUpMenu";
				cameraFade = true;
			}

			// Incremented on every path except the early LevelSelect return.
			LocalPlayer.PlayedLevelCount++;

			if(world.WorldId == 1 && level.LevelId == 1) {
				LoadMainScene(nextMenu, cameraFade);
			} else {
				// The scene load is deferred until the daily-quest dialog's callback runs.
				UIDailyQuestsDialog.Instance.TryShowDailyQuestDialog(delegate {
					LoadMainScene(nextMenu, cameraFade);
				});
			}
		}


		private void HandleFinishBarDone() {
			// The costume dialog appears only when audience satisfaction is below 50.
			if(Audience.Instance.Satisfaction < 50) {
				TryMorePowerfulCostumeDialog.Instance.Show();
			}
		}

		private void HandleRemoveAdsButtonClicked(GameObject go) {
			// A purchase starts only when the store is connected and a SKU is set.
			if(IAPManager.Instance.IsConnected && !string.IsNullOrEmpty(removeAdsSKU)) {
				IAPManager.Instance.PurchaseItemParentalGate(removeAdsSKU);
			}
		}


		private void HandlePurchaseFinished(bool success, string sku, bool restored) {
			// The success, sku and restored arguments are ignored. Visibility is recomputed from
			// the current ads, store and settings state.
			NGUITools.SetActive(removeAdsButton, !AdsManager.AllAdsDisabled && IAPManager.Instance.IsConnected && GameSettings.EnableRemoveAds);
		}

		protected override void HandleProceedButtonClickEvent(GameObject go) {
			ContinueToShop();
		}

		protected override void HandleRetryButtonClickedEvent(GameObject go) {
			// The level restarts only after the quest dialog callback. First the overlays and
			// movie bars are hidden and the music fades over one second.
			UIDailyQuestsDialog.Instance.TryShowDailyQuestDialog(delegate {
				UITrainerOverlay.Instance.HideAll();
				MovieBars.Hide();
				if(MusicSource.Instance) {
					MusicSource.Instance.FadeOut(1f);
				}
				LevelManager.RestartLevel();
			});
		}

		private void HandleInterstitialRequestCompleted(string nextMenu, bool cameraFade = false) {
			// Captured before the loading screen activates, so the menu deactivated later is the
			// one shown before the switch.
			elbeRo.UI.Window.Menu lastMenu = MenuManager.Instance.CurrentMenu;
			MenuManager.Instance.ActivateMenu("LoadingScreen", delegate {
				MenuManager.Instance.DeactivateMenuImmediately(lastMenu, false);
				// MainMenu is loaded only after the loading screen has finished activating.
				SceneUtility.LoadScene("MainMenu", delegate(string sceneName) {
					if(cameraFade) {
						CameraFade.FadeIn(delegate {
							// Only the faded path falls back to Shop when the loaded scene has no
							// menu named nextMenu.
							if(MenuManager.Instance.GetMenu(nextMenu) == null) {
								nextMenu = "Shop";
							}
							MenuManager.Instance.ActivateMenu(nextMenu, delegate {
								CameraFade.FadeOut();
							}, MenuDeactivationType.Deactivate);
						});
					} else {
						// The unfaded path activates nextMenu directly, without the fallback
						// check.
						MenuManager.Instance.ActivateMenu(nextMenu, null, MenuDeactivationType.Deactivate);
					}
				});
			});
		}
	}

} // namespace CYVATRA.UI.Menu
