/*
 * A dialog that presents one prize-wheel reward and grants it when it closes. Show stores the
 * reward and opens the dialog, then UpdateData fills it in. It shows a pooled 3D preview when the
 * prize item has a UI prefab and the reward sprite otherwise, plus a coin label only for coin
 * rewards. Hide pays out the reward, either as coins or as one unlock of the prize item, before
 * the close animation. When the close finishes, the preview goes back to the pool and the Shop
 * menu opens if no menu is active. The two static keys name PlayerPrefs flags, shared with
 * PrizeWheelCountdown, that offer an extra spin after a rewarded video.
 */
using elbeRo.Localization;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using System;
using UnityEngine;
using SelriNex.Unity.Helpers.PlayerData;
using elbeRo.Platform;
using CYVATRA.Ads;
using CYVATRA.ThirdParty;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Pooling;
using AdLocation = CYVATRA.Ads.AdLocation;

namespace CYVATRA.UI.Dialogues.PrizeWheel
{
    public class PrizeWheelReward : AbstractDialog<PrizeWheelReward>
    {
        [SerializeField]
        private UISprite rewardSprite;

        [SerializeField]
        private UILabel rewardLabel;

        [SerializeField]
        private GameObject continueButton;

        [SerializeField]
        private GameObject viewVideoButton;

        [SerializeField]
        [VerifyNotNull]
        private Transform previewRoot;

        /// <summary>
        /// Set by Show; UpdateData and Hide both read it, so Show must run before either of them.
        /// </summary>
        private PrizeWheelRewardItem reward;

        private GameObject rewardPreviewMeshInstance;

        /// <summary>
        /// Set to true after a successful rewarded video; PrizeWheelCountdown and the reopen check
        /// below both treat it as the wheel being ready.
        /// </summary>
        public static string FreeSpinAvailableKey = "PrizeWheelFreeSpinAvailable";

        /// <summary>
        /// Set by PrizeWheelCountdown while the wheel is ready, and cleared here once the bonus
        /// video pays out.
        /// </summary>
        public static string FreeSpinButtonActiveKey = "PrizeWheelFreeSpinButtonActive";

        protected override void OnAwake()
        {
            base.OnAwake();

            if (continueButton)
            {
                UIEventListener.Get(continueButton).onClick = HandleContinueButtonPressed;
            }

            if (viewVideoButton)
            {
                UIEventListener.Get(viewVideoButton).onClick = HandleViewVideoButtonPressed;
            }
        }

        public void Show(PrizeWheelRewardItem reward)
        {
            this.reward = reward;

            ShowInternal();
        }

        public override void UpdateData()
        {
            if (reward.prizeItem && reward.prizeItem.HasUIPrefab)
            {
                rewardPreviewMeshInstance = GameObjectPool.Instantiate(reward.prizeItem.PrizeUIPrefab, previewRoot);

                // Copies the prefab's world-space position and rotation into local space under
                // previewRoot, so the prefab's own transform acts as its placement offset.
                rewardPreviewMeshInstance.transform.localPosition = reward.prizeItem.PrizeUIPrefab.transform.position;
                rewardPreviewMeshInstance.transform.localRotation = reward.prizeItem.PrizeUIPrefab.transform.rotation;

                NGUITools.SetActive(rewardSprite.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(rewardSprite.gameObject, true);

                rewardSprite.ApplySerializedSprite(reward.image, true);
            }

            // The coin label is visible only when there is no prize item, but its text is written
            // in both cases.
            rewardLabel.cachedGameObject.SetActive(reward.prizeItem == null);

            rewardLabel.text = reward.coins.IntToStringCulture();
            // The extra-spin video is offered only while the free-spin button flag is set and a
            // rewarded video is ready to play.
            viewVideoButton.SetActive(PlayerPrefsManager.GetBool(FreeSpinButtonActiveKey) && AdsManager.HasRewardedVideo());
        }

        protected override void PerformDefaultAction()
        {

        }

        public override bool Hide(Action onComplete = null)
        {
            // Payout happens here, before the base hide runs, so every path that calls Hide grants
            // the reward; each call grants it again.
            if (reward.prizeItem == null)
            {
                LocalPlayer.AddCredits(reward.coins, MoneyType.Coin, PlayerDataUpdateReasons.BonusFeatures, "Prize Wheel");
            }
            else
            {
                reward.prizeItem.UnlockPrizeItem(1);
            }

            return base.Hide(() =>
            {
                if (rewardPreviewMeshInstance)
                {
                    GameObjectPool.ReturnToPool(rewardPreviewMeshInstance);
                    rewardPreviewMeshInstance = null;
                }

                if (onComplete != null)
                {
                    onComplete();
                }

                // If no menu is active after the dialog closes, the Shop menu is opened so the
                // player always has a menu.
                if (MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu == null ||
                    !MonoBehaviourSingleton<MenuManager>.Instance.CurrentMenu.gameObject.activeInHierarchy)
                {
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("Shop", null, MenuDeactivationType.Deactivate);
                }
            });
        }

        private void HandleContinueButtonPressed(GameObject go)
        {
            Hide();
        }

        protected override void HandleEscapeEvent()
        {
            base.HandleEscapeEvent();

            // Escape goes through the continue button's click path, so it also hides and grants
            // the reward; not again while it is hiding, which would pay the reward twice.
            if (!IsHiding)
                continueButton.SendMessage("OnClick");
        }

        private void HandleViewVideoButtonPressed(GameObject go)
        {
            if (PlayerPrefsManager.GetBool(FreeSpinButtonActiveKey))
            {
                // The video starts only after the parental gate is passed. The button is hidden
                // first so it cannot be pressed again while the ad plays.
                MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS("PrizeWheelVideo", false, null, null, () =>
                {
                    viewVideoButton.SetActive(false);

                    AdsManager.ShowRewardedVideo((bool success) =>
                    {
                        if (success)
                        {
                            // On success, Hide grants the current reward, the button flag is
                            // cleared and the free-spin flag is set. That makes the check below
                            // true, so the wheel reopens for the stored login day, which defaults
                            // to 1.
                            Hide();
                            PlayerPrefsManager.SetBool(FreeSpinButtonActiveKey, false);
                            PlayerPrefsManager.SetBool(FreeSpinAvailableKey, true);

                            if (UIPrizeWheelDialog.IsWheelAvailable() || PlayerPrefsManager.GetBool(FreeSpinAvailableKey))
                            {
                                var day = PlayerPrefsManager.GetInt("DailyLoginBonus.Day", 1);
                                MonoBehaviourSingleton<UIPrizeWheelDialog>.Instance.Show(day);
                            }
                        }
                    }, CYVATRA.Ads.AdLocation.SpinWheelAdditional, false);

                    MonoBehaviourSingleton<SpilCYVATRA>.Instance.TrackRewardButtonClick("spin_again");
                });
            }
        }
    }
}
