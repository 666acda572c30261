/*
 * Shows the result of a rewarded video. UpdateMenu(true) shows the thank-you view and credits the
 * coin reward, while UpdateMenu(false) shows only the no-video text. When activation finishes, a
 * half-second timer calls HandleNavigationButton. The timer handle is shared by OnDisable,
 * Activate and the back-button handler, and each one kills it before clearing it, so no stale
 * callback fires.
 */
using UnityEngine;
using elbeRo.UI.Window;
using System;
using CYVATRA.GameLogic;
using SelriNex.Unity.Helpers;
using CYVATRA.Ads;
using CYVATRA.Level;
using elbeRo.Audio;
using elbeRo.Localization;
using elbeRo.Utilities;
using elbeRo.Extensions;
using elbeRo.Attributes;
using elbeRo.General;
using elbeRo.Singleton;
using elbeRo.EventSystems;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI.Menu {

	public sealed class UIChartboostVideoMenu : UIMDSMenu {
		[SerializeField] private UILabel  messageLabel;
		[SerializeField] private UILabel finishedCoinsLabel;
		[SerializeField][LocalizedString] private string thankYouLocaId;
		[SerializeField][LocalizedString] private string rewardLocaId;
		[SerializeField][LocalizedString] private string noVideoAvailableLocaId;
		[SerializeField] private GameObject watchContainer;
		[SerializeField] private GameObject finishedContainer;

		/// <summary>
		/// Pending half-second timer, or null when none is scheduled.
		/// </summary>
		private Coroutine navigateBackCoroutine = null;

		private void OnDisable() {
			if(navigateBackCoroutine != null) {
				navigateBackCoroutine.KillCoroutine();
				navigateBackCoroutine = null;
			}
		}

		private void DisplayThankYouMessage() {
			NGUITools.SetActive(watchContainer, false);
			NGUITools.SetActive(finishedContainer, true);
			// The thank-you and reward texts are looked up separately and joined on two lines.
			messageLabel.text = Localizer.Get(thankYouLocaId) + "\n" + Localizer.Get(rewardLocaId);
			// Shows the same GameSettings amount that RewardCoins credits, with a leading "+ ".
			finishedCoinsLabel.text = "+ " + GameSettings.RewardedVideoCoins.IntToStringCulture();
		}

		private void DisplayNoVideoMessage() {
			NGUITools.SetActive(finishedContainer, false);
			// Both containers are hidden, and only the label text changes.
			NGUITools.SetActive(watchContainer, false);
			messageLabel.text = Localizer.Get(noVideoAvailableLocaId);
		}

		public override void Activate(Action onComplete) {
			// This callback runs only after base activation completes. Any earlier timer is killed
			// first, so repeated activations never stack callbacks.
			base.Activate(delegate {
				if(navigateBackCoroutine != null) {
					navigateBackCoroutine.KillCoroutine();
					navigateBackCoroutine = null;
				}
				navigateBackCoroutine = Coroutine.WaitForSeconds(0.5f, delegate {
					HandleNavigationButton();
				});

				if(onComplete != null) {
					onComplete();
				}
			});
		}


		/// <summary>
		/// Coins are credited only on success. A failed video changes the text and grants nothing.
		/// </summary>
		public void UpdateMenu(bool success) {
			if(success) {
				DisplayThankYouMessage();
				RewardCoins();
			} else {
				DisplayNoVideoMessage();
			}
		}

        private void HandleBackButtonClickedEvent(GameObject go) {
			if(navigateBackCoroutine != null) {
				navigateBackCoroutine.KillCoroutine();
				navigateBackCoroutine = null;
			}
            NavigateBack();
        }

		private void RewardCoins() {
			// The amount is read once, so the credited coins and the coins reported in
			// WatchedVideoEvent are always the same value.
			int numCoins = GameSettings.RewardedVideoCoins;
			LocalPlayer.AddCredits(numCoins, MoneyType.Coin, SelriNex.Unity.Helpers.PlayerData.PlayerDataUpdateReasons.RewardAds, "Video Reward");

			// The event's Coins field is filled through the initializer callback before it is
			// sent.
			AbstractSingleton<elbeRo.EventSystems.EventSystem>.Instance.SendEvent<CYVATRA.Events.WatchedVideoEvent>((CYVATRA.Events.WatchedVideoEvent ev) => {
				ev.Coins = numCoins;
			});
		}
	} 

} // namespace CYVATRA.UI.Menu
