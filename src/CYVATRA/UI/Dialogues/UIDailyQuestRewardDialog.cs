/*
 * Shows a prize after a daily quest: a pooled 3D preview under previewRoot when the prize has a UI
 * prefab, otherwise its icon and amount. Show stores the prize and amount before ShowInternal.
 * Hide returns the preview instance to the pool once hiding completes, then runs the caller's
 * callback. Only the continue button or Escape closes the dialog, because the default action does
 * nothing.
 */
using System;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Pooling;
using elbeRo.Singleton;
using CYVATRA.Shop.Packages.Unlockables;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/UI/Dialogs/Daily Quest Reward Dialog")]
    public sealed class UIDailyQuestRewardDialog : AbstractDialog<UIDailyQuestRewardDialog>
    {
        [SerializeField]
        private UISprite rewardSprite;

        [SerializeField]
        private UILabel rewardLabel;

        [SerializeField]
        private GameObject continueButton;

        [SerializeField, VerifyNotNull]
        private Transform previewRoot;

        private AbstractPrizeItem reward;
        private GameObject rewardPreviewMeshInstance;
        private int amount;

        protected override void OnAwake()
        {
            base.OnAwake();

            if (continueButton)
            {
                UIEventListener.Get(continueButton).onClick = HandleContinueButtonPressed;
            }                
        }

        public void Show(AbstractPrizeItem reward, int amount, Action onHide = null)
        {
            this.reward = reward;
            this.amount = amount;

            ShowInternal(onHide);
        }

        public override void UpdateData()
        {
            if (reward.HasUIPrefab)
            {
                rewardPreviewMeshInstance = GameObjectPool.Instantiate(reward.PrizeUIPrefab, previewRoot);
                // The prefab's own position and rotation become local offsets under previewRoot.
                rewardPreviewMeshInstance.transform.localPosition = reward.PrizeUIPrefab.transform.position;
                rewardPreviewMeshInstance.transform.localRotation = reward.PrizeUIPrefab.transform.rotation;
                NGUITools.SetActive(rewardSprite.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(rewardSprite.gameObject, true);

                rewardSprite.ApplySerializedSprite(reward.PrizeIcon, true, false);

                // The amount label appears only for amounts above one; 1 hides it, while 3 shows
                // "3".
                rewardLabel.cachedGameObject.SetActive(amount > 1);
                rewardLabel.text = amount.IntToStringCulture();
            }
        }

        /// <summary>
        /// Empty, so blocker and close-button clicks leave the dialog open.
        /// </summary>
        protected override void PerformDefaultAction()
        {
            
        }

        public override bool Hide(Action onComplete = null)
        {
            return base.Hide(() =>
            {
                // Runs after the base hide finishes; clearing the field stops a later Hide from
                // returning the same instance twice.
                if (rewardPreviewMeshInstance)
                {
                    GameObjectPool.ReturnToPool(rewardPreviewMeshInstance);
                    rewardPreviewMeshInstance = null;
                }

                if (onComplete != null)
                    onComplete();
            });
        }

        private void HandleContinueButtonPressed(GameObject go)
        {
            Hide();
        }

        protected override void HandleEscapeEvent()
        {
            base.HandleEscapeEvent();

            // Escape then clicks continue, which hides the dialog.
            continueButton.SendMessage("OnClick");
        }
    }
}
