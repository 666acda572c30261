/*
 * Drives the multiplayer results screen. Activate fills both player panels and shows the match
 * reward, then hides the result message and outcome containers. When the base activation finishes,
 * a chain of coroutines runs. Scores count up, the result message slides under the winning player
 * or wobbles in place on a draw, then coin icons fly from the reward label into each rewarded
 * player's coin label. Only after that is the success or fail container shown. Proceed swaps the
 * player side and loads the main menu scene behind a loading screen, and retry restarts the level
 * after a camera fade.
 */
using elbeRo.Attributes;
using elbeRo.Audio;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.General;
using elbeRo.Localization;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using CYVATRA.Ads;
using CYVATRA.Game;
using CYVATRA.GameLogic;
using CYVATRA.Level;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Score;
using CYVATRA.Shop;
using CYVATRA.Show;
using CYVATRA.UI;
using CYVATRA.UI.Effects;
using CYVATRA.UI.Menu;
using SelriNex.Unity;
using System;
using System.Collections;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
	public class MultiplayerCompleteMenu : AbstractLevelCompleteMenu
	{
		[SerializeField]
		private PlayerResultContainer leftPlayer;

		[SerializeField]
		private PlayerResultContainer rightPlayer;

		[SerializeField]
		private GameObject successContainer;

		[SerializeField]
		private GameObject failContainer;

		[SerializeField]
		private UILabel resultMessageLabel;

		[SerializeField]
		private UILabel rewardLabel;

		[SerializeField]
		private CollectMessage coinPrefab;

		[LocalizedString]
		[SerializeField]
		[Header("Localization")]
		private string winMessage;

		[LocalizedString]
		[SerializeField]
		private string drawMessage;

		private Vector3 resultMessageStartPosition;

		[SerializeField]
		private float countUpTime = 2f;

		[SerializeField]
		private int animationCoinAmount = 20;

		protected override void Awake()
		{
			base.Awake();
			// Captured once so every activation slides the message from the same spot; its height
			// is also kept as the target height in AnimateResultLabel.
			this.resultMessageStartPosition = this.resultMessageLabel.transform.position;
		}

		public override void Activate(Action onComplete)
		{
			// Requires the current result to be a MultiplayerLevelResult: with `as`, any other
			// type yields null and the FillPlayerData calls below would throw.
			MultiplayerLevelResult result = LevelManager.CurrentLevelResult as MultiplayerLevelResult;
			// This delegate runs only after the base activation completes, by which point the
			// panels are filled; the caller's onComplete fires before the score animation starts,
			// not after it.
			base.Activate(delegate
			{
				if (onComplete != null)
				{
					onComplete();
				}
				elbeRo.General.Coroutine.Create(this.AnimateScores(result, delegate
				{
					elbeRo.General.Coroutine.Create(this.AnimateRewards(result, 1f), true, null);
				}), true, null);
			});
			this.leftPlayer.FillPlayerData(result.LeftPlayerResult.Score, result.LeftPlayerResult.PlayerData, result.LeftPlayerResult.Result);
			this.rightPlayer.FillPlayerData(result.RightPlayerResult.Score, result.RightPlayerResult.PlayerData, result.RightPlayerResult.Result);
			this.rewardLabel.gameObject.SetActive(true);
			this.rewardLabel.text = Settings.MatchReward.ToString();
			// Outcome containers and the message start hidden; AnimateScores reveals the message
			// and AnimateRewards reveals the matching container.
			this.successContainer.SetActive(false);
			this.failContainer.SetActive(false);
			this.resultMessageLabel.gameObject.SetActive(false);
		}

		private void OnDisable()
		{
			this.leftPlayer.ClearEffects();
			this.rightPlayer.ClearEffects();
		}

		private IEnumerator AnimateScores(MultiplayerLevelResult result, Action onComplete)
		{
			this.leftPlayer.Animate(this.countUpTime);
			this.rightPlayer.Animate(this.countUpTime);
			// Waits exactly as long as the count-up, so the message appears when the counters
			// finish.
			yield return new WaitForSeconds(this.countUpTime);
			this.resultMessageLabel.gameObject.SetActive(true);
			switch (result.LeftPlayerResult.Result)
			{
			case MatchResult.Win:
				this.resultMessageLabel.text = Localizer.Get(this.winMessage, null);
				this.AnimateResultLabel(this.leftPlayer, this.countUpTime, null);
				break;
			// When the left player fails, the same win text is used but slid under the right
			// player's panel.
			case MatchResult.Fail:
				this.resultMessageLabel.text = Localizer.Get(this.winMessage, null);
				this.AnimateResultLabel(this.rightPlayer, this.countUpTime, null);
				break;
			case MatchResult.Draw:
				this.resultMessageLabel.text = Localizer.Get(this.drawMessage, null);
				this.AnimateResultLabel(null, this.countUpTime, null);
				break;
			}
			// Called without waiting for the label tween, so the reward animation overlaps the
			// slide.
			if (onComplete != null)
			{
				onComplete();
			}
			yield break;
		}

		/// <summary>
		/// The target keeps the start height but takes the x and z of the chosen player's name
		/// label; with a null container it is the start position, so a draw just wobbles in place.
		/// Both the wobble and the BackOut slide last countUpTime.
		/// </summary>
		private void AnimateResultLabel(PlayerResultContainer container, float time, Action onComplete)
		{
			Vector3 vector = this.resultMessageStartPosition;
			if (container != null)
			{
				vector = container.NameLabel.transform.position;
				vector.y = this.resultMessageStartPosition.y;
			}
			this.resultMessageLabel.transform.position = this.resultMessageStartPosition;
			this.resultMessageLabel.transform.WobbleOnce(new Vector3(1.1f, 1.1f, 1.1f), this.countUpTime, null);
			Go.to(this.resultMessageLabel.transform, this.countUpTime, new GoTweenConfig().position(vector, false).setEaseType(GoEaseType.BackOut).onComplete(delegate(AbstractGoTween t)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			}));
		}

		private IEnumerator AnimateRewards(MultiplayerLevelResult result, float time = 1f)
		{
			int reward = Settings.MatchReward;
			int leftReward = result.LeftPlayerResult.CoinReward;
			int rightReward = result.RightPlayerResult.CoinReward;
			int coinAmount = this.animationCoinAmount;
			// A draw halves the icon count by integer division: 20 becomes 10, and 21 would also
			// become 10.
			if (result.UserResult == MatchResult.Draw)
			{
				coinAmount = this.animationCoinAmount / 2;
			}
			// A player whose reward is zero or less gets no fly-in, and that coin label is left as
			// it was.
			if (leftReward > 0)
			{
				this.AnimatePlayerRewardInternal(this.leftPlayer, leftReward, coinAmount, time);
			}
			if (rightReward > 0)
			{
				this.AnimatePlayerRewardInternal(this.rightPlayer, rightReward, coinAmount, time);
			}
			CounterUtility.StartCountUpTime(reward, 0, time, 0f, delegate(int i)
			{
				this.rewardLabel.text = i.ToString();
			}, null, delegate
			{
				this.rewardLabel.gameObject.SetActive(false);
			});
			// Waits for the coin flight and label animation, which share the same duration, before
			// choosing the success or fail container.
			yield return new WaitForSeconds(time);
			this.successContainer.SetActive(result.Succeeded);
			this.failContainer.SetActive(!result.Succeeded);
			yield break;
		}

		/// <summary>
		/// Shows the coin label at 0, then launches coinAmount icons from the reward label to it.
		/// Each arrival raises the label by an even share of the reward. Example: reward 50 with 20
		/// coins reads 15 after 6 arrivals (progress 0.3) and exactly 50 after the last one.
		/// </summary>
		private void AnimatePlayerRewardInternal(PlayerResultContainer player, int reward, int coinAmount, float time)
		{
			Vector3 from = this.rewardLabel.transform.position;
			Vector3 to = player.CoinsLabel.transform.position;
			player.CoinsLabel.gameObject.SetActive(true);
			player.CoinsLabel.text = "0";
			// Captured by the per-icon callback, so all icons for this player share one arrival
			// count.
			int completed = 0;
			elbeRo.General.Coroutine.Create(Utilities.ShowItemsCollectMessage(this.coinPrefab, this.cachedTransform, coinAmount, null, null, from, to, time, delegate
			{
				completed++;
				float progress = (float)completed / coinAmount;
				int current = Mathf.RoundToInt(Mathf.Lerp(0f, reward, progress));
				player.CoinsLabel.text = current.IntToStringCulture(null);
				player.PlayUpdateEffect();
			}, delegate
			{
			}), true, null);
		}

		/// <summary>
		/// Defaults to the Shop without a fade. A promotion may rewrite nextMenu through the ref
		/// argument and asks for a fade; otherwise DressUpMenu is chosen when dress-up is enabled.
		/// </summary>
		private void ContinueToShop()
		{
			string nextMenu = "Shop";
			bool cameraFade = false;
			if (ShopManager.TryShowPromotion(ref nextMenu))
			{
				cameraFade = true;
			}
			else if (GameSettings.DressUpEnabled)
			{
				nextMenu = "DressUpMenu";
				cameraFade = true;
			}
			this.LoadMainScene(nextMenu, cameraFade);
		}

		private void LoadMainScene(string nextMenu, bool cameraFade = false)
		{
			// The tracking call happens only when ads are not all disabled and the level id is not
			// 1; either way, the scene load follows straight away.
			if (!AdsManager.AllAdsDisabled && LevelManager.CurrentLevelResult.Level.LevelId != 1)
			{
				Spil.Instance.TrackPlayerDiesEvent("ignorethisevent");
			}
			this.HandleInterstitialRequestCompleted(nextMenu, cameraFade);
		}

		private void HandleInterstitialRequestCompleted(string nextMenu, bool cameraFade = false)
		{
			Menu lastMenu = MenuManager.Instance.CurrentMenu;
			// The loading screen opens without deactivating the current menu. Only once it is up
			// is the captured results menu removed and the MainMenu scene loaded.
			MenuManager.Instance.ActivateMenu("LoadingScreen", delegate
			{
				MenuManager.Instance.DeactivateMenuImmediately(lastMenu);
				lastMenu = MenuManager.Instance.CurrentMenu;
				elbeRo.Utilities.SceneUtility.LoadScene("MainMenu", delegate(string sceneName)
				{
					if (cameraFade)
					{
						CameraFade.FadeIn(delegate
						{
							// On the fade path only, a menu name not found in the new scene falls
							// back to Shop.
							if (MenuManager.Instance.GetMenu(nextMenu) == null)
							{
								nextMenu = "Shop";
							}
							MenuManager.Instance.ActivateMenu(nextMenu, delegate
							{
								CameraFade.FadeOut(null);
							}, MenuDeactivationType.Deactivate);
						});
					}
					else
					{
						MenuManager.Instance.ActivateMenu(nextMenu, null, MenuDeactivationType.Deactivate);
					}
				}, 1, false);
			}, MenuDeactivationType.None);
		}

		protected override void HandleProceedButtonClickEvent(GameObject go)
		{
			GhostManager.UpdateGhostData(null);
			// Alternates the user's side for the next match: Left becomes Right, and any other
			// value becomes Left.
			Utilities.CurrentPlayerSide = ((Utilities.CurrentPlayerSide != Side.Left) ? Side.Left : Side.Right);
			this.ContinueToShop();
		}

		protected override void HandleRetryButtonClickedEvent(GameObject go)
		{
			MovieBars.Hide();
			if (MonoBehaviourSingleton<MusicSource>.Instance)
			{
				MonoBehaviourSingleton<MusicSource>.Instance.FadeOut(1f, null);
			}
			// The music fades over one second alongside the camera fade, and the level restarts
			// only when the fade-in completes.
			CameraFade.FadeIn(delegate
			{
				LevelManager.RestartLevel();
			});
		}
	}
}
