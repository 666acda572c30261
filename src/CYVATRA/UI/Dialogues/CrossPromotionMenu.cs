/*
 * Presents one randomly chosen cross-promotion and holds the caller's continuation until the
 * player declines or comes back from the promoted link. Show stores the continuation, runs a
 * camera fade and, when that finishes, has MenuManager activate this menu; Activate then picks an
 * entry and UpdateData fills the label and texture. Accepting through the button or the texture
 * saves the bundle version on LocalPlayer, opens the entry's URL and arms closeOnFocus, so the
 * next focus gain or resume calls Continue. Declining calls Continue at once.
 */
using System;
using elbeRo.UI.Menu;
using UnityEngine;
using elbeRo;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/UI/Menu/Cross Promotion Menu")]
    public class CrossPromotionMenu : UIMDSMenu
    {
        [SerializeField]
        [VerifyNotNull]
        private GameObject acceptButton;

        [SerializeField]
        [VerifyNotNull]
        private GameObject declineButton;

        [SerializeField]
        private UILabel messageLabel;

        [SerializeField]
        private UITexture promoTexture;

        [SerializeField]
        private CrossPromotionData[] crossPromotions;

        /// <summary>
        /// Set when the URL is opened; it blocks repeat opens and lets the next focus or resume
        /// continue, and Continue and Activate clear it.
        /// </summary>
        private bool closeOnFocus;
        private CrossPromotionData currentPromotion;
        /// <summary>
        /// Set by Show and may stay null; Continue checks it before calling.
        /// </summary>
        private Action onContinue;

        private void OnApplicationPause(bool pause)
        {
            // Both pause and focus callbacks can fire on return; Continue clears the flag,
            // so only the first of them continues.
            if (this.closeOnFocus && !pause)
            {
                Continue();
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (this.closeOnFocus)
            {
                if (focus)
                {
                    Continue();
                }
            }
        }

        private void Continue()
        {
            // Cleared before the callback so a later focus or pause event cannot run onContinue a
            // second time.
            this.closeOnFocus = false;
            if (onContinue != null)
            {
                onContinue();
            }
        }

        protected override void Awake()
        {
            base.Awake();

            UIEventListener.Get(acceptButton).onClick = HandleAcceptButtonClicked;
            UIEventListener.Get(declineButton).onClick = HandleDeclineButtonClicked;
            // Clicking the picture does the same as the accept button.
            UIEventListener.Get(promoTexture.gameObject).onClick = HandleTextureClicked;
        }

        private void UpdateData()
        {
            messageLabel.text = Localizer.Get(currentPromotion.locaKey, null);
            promoTexture.mainTexture = currentPromotion.promoTexture;
        }

        public override void Activate(System.Action onComplete)
        {
            this.closeOnFocus = false;
            // Range with ints excludes the maximum, so with three entries the index is 0, 1 or 2;
            // the array must not be empty.
            this.currentPromotion = crossPromotions[UnityEngine.Random.Range(0, crossPromotions.Length)];
            base.Activate(onComplete);
            UpdateData();
        }

        public void Show(System.Action onContinue)
        {
            this.onContinue = onContinue;

            CameraFade.FadeIn(() =>
                {
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(this, () =>
                        {
                            CameraFade.FadeOut(null);
                        }, MenuDeactivationType.Deactivate);
                });
        }

        private void HandleDeclineButtonClicked(GameObject go)
        {
            Continue();
        }

        private void HandleAcceptButtonClicked(GameObject go)
        {
            // Ignores further clicks while waiting for the player to come back from the opened
            // URL.
            if (!this.closeOnFocus)
            {
                this.closeOnFocus = true;
                LocalPlayer.PromotionAcceptedVersion = RuntimePlayerSettings.BundleVersion;
                Application.OpenURL(currentPromotion.promoURL);
            }
        }

        private void HandleTextureClicked(GameObject go)
        {
            if (!this.closeOnFocus)
            {
                this.closeOnFocus = true;
                LocalPlayer.PromotionAcceptedVersion = RuntimePlayerSettings.BundleVersion;
                Application.OpenURL(currentPromotion.promoURL);
            }
        }

        [Serializable]
        private struct CrossPromotionData
        {
            public Texture2D promoTexture;
            public string promoURL;

            [SerializeField]
            [LocalizedString]
            [VerifyLocalizationAvailable]
            public string locaKey;
        }
    }
}
