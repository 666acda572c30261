/*
 * Shows a randomly chosen promotion with a localized message and texture. Show fades the camera,
 * activates the menu and stores a continue callback, which declining or navigating back calls at
 * once. Accepting or tapping the texture records the bundle version on the player, opens the
 * promotion URL and sets closeOnFocus. The callback then runs when the app regains focus or
 * resumes.
 */
using UnityEngine;
using System;
using elbeRo.Localization;
using elbeRo;
using elbeRo.UI.Window;
using elbeRo.General;

namespace CYVATRA.UI.Menu
{
    [AddComponentMenu("CYVATRA/UI/Menu/Cross Promotion Menu")]
    public class CrossPromotionMenu : UIMDSMenu 
    {
        /// <summary>
        /// One promotion entry: its texture, the URL opened on accept, and the localization key for
        /// the message.
        /// </summary>
        [Serializable]
        struct CrossPromotionData 
        {
            public Texture2D promoTexture;
            public string promoURL;
            [SerializeField]
            [elbeRo.Attributes.LocalizedString]
            [elbeRo.AssetVerifier.Attributes.VerifyLocalizationAvailable]
			public string locaKey;
        }
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        GameObject acceptButton;
        [SerializeField]
        [elbeRo.AssetVerifier.Attributes.VerifyNotNull]
        GameObject declineButton;
        [SerializeField]
        UILabel messageLabel;
        [SerializeField]
        UITexture promoTexture;

        [SerializeField]
        CrossPromotionData[] crossPromotions;

        /// <summary>
        /// True after the URL is opened; it blocks a second open and makes the next focus or resume
        /// call Continue.
        /// </summary>
        bool closeOnFocus = false;

        CrossPromotionData currentPromotion;

        protected override void Awake() 
        {
            base.Awake();

            UIEventListener.Get(acceptButton).onClick = HandleAcceptButtonClicked;
            UIEventListener.Get(declineButton).onClick = HandleDeclineButtonClicked;

            UIEventListener.Get(promoTexture.gameObject).onClick = HandleTextureClicked;
        }

        void UpdateData()
        {
            messageLabel.text = Localizer.Get(currentPromotion.locaKey);
            promoTexture.mainTexture = currentPromotion.promoTexture;
        }

        public override void Activate(Action onComplete)
        {
            closeOnFocus = false;
            // Integer Random.Range excludes its upper bound, so every entry can be chosen; with an
            // empty array, index 0 is out of range and throws.
            currentPromotion = crossPromotions[UnityEngine.Random.Range(0, crossPromotions.Length)];

            base.Activate(onComplete);
            // Runs after base.Activate, so the label and texture show the promotion picked just
            // above.
            UpdateData();
        }

        void OnApplicationPause(bool pause)
        {
            // Pause and focus callbacks can both fire on resume; Continue clears the flag, so
            // only the first of them continues.
            if(closeOnFocus && !pause)
            {
                Continue();
            }
        }

        void OnApplicationFocus(bool focus)
        {
            if(closeOnFocus){
                if(focus){
                    Continue();
                }
            }
        }

        System.Action onContinue;

        /// <summary>
        /// If Show was never called, onContinue is null and only the flag is cleared.
        /// </summary>
        void Continue()
        {
            closeOnFocus = false;
            if(onContinue != null)
                onContinue();
        }

        public void Show(System.Action onContinue)
        {
            this.onContinue = onContinue;

            // Menu activation waits for the fade-in to finish, and the fade-out starts once
            // activation completes.
            CameraFade.FadeIn(() => MenuManager.Instance.ActivateMenu(this, () => CameraFade.FadeOut()));
        }

        void HandleDeclineButtonClicked(GameObject go)
        {
            Continue();
        }

        /// <summary>
        /// Back navigation skips the base behavior and continues exactly like declining.
        /// </summary>
        protected override void NavigateBack(Action onComplete = null)
        {
            Continue();
        }

        void HandleAcceptButtonClicked(GameObject go)
        {
            // Ignored while a URL open is pending, so a double tap opens the URL only once.
            if(!closeOnFocus)
            {
                closeOnFocus = true;

                LocalPlayer.PromotionAcceptedVersion = elbeRo.Platform.RuntimePlayerSettings.BundleVersion;

                Application.OpenURL(currentPromotion.promoURL);
            }
        }

        void HandleTextureClicked(GameObject go)
        {
            if(!closeOnFocus)
            {
                closeOnFocus = true;

                LocalPlayer.PromotionAcceptedVersion = elbeRo.Platform.RuntimePlayerSettings.BundleVersion;

                Application.OpenURL(currentPromotion.promoURL);
            }
        }
    }
}
