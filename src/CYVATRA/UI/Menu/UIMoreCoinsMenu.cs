/*
 * Coin purchase screen whose purchase buttons are refreshed whenever IAP items, network
 * reachability, purchase results, the ads-disabled state or app focus change. OnEnable subscribes
 * to these sources, starts an IAP connection and refreshes, and OnDisable removes the same
 * subscriptions. A successful purchase also triggers back navigation.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.UI.Transition;
using elbeRo.UI.Window;
using CYVATRA.Ads;
using CYVATRA.Events.IAP;
using CYVATRA.GameLogic;
using CYVATRA.Platform.IAP;
using CYVATRA.UI.Dialogues;
using elbeRo.AssetVerifier.Attributes;
using UnityEngine;

namespace CYVATRA.UI.Menu {
    public class UIMoreCoinsMenu : UIMDSMenu {
        [SerializeField] private bool isOfferScreen = false;

        [SerializeField] private GameObject buttonNormal = null;
        [SerializeField] private GameObject buttonWide = null;

        [VerifyNotNull]
        [SerializeField] private GameObject noAdsLabel = null;

        protected override void OnEnable() {
            base.OnEnable();

            EventSystem.Instance.AddListener<UpdateIAPItemsEvent>(HandleUpdateIAPItemsEvent);
            EventSystem.Instance.AddListener<NetworkReachabilityEvent>(HandleNetworkReachabilityEvent);
            EventSystem.Instance.AddListener<PurchaseSucceededEvent>(HandlePurchaseSucceeded);

            // Removing the handler before adding it keeps a single subscription even if OnEnable
            // runs twice without OnDisable.
            AdsManager.OnDisableAdsChanged -= HandleDisableAdsChanged;
            AdsManager.OnDisableAdsChanged += HandleDisableAdsChanged;

            IAPManager.Instance.TryConnect();

            if (isOfferScreen) {
                SwitchEarnCoinsButton();
            }

            // Update iap item list (In-App Products).
            UpdateData();
        }

        protected virtual void OnDisable() {
            EventSystem.Instance.RemoveListener<UpdateIAPItemsEvent>(HandleUpdateIAPItemsEvent);
            EventSystem.Instance.RemoveListener<NetworkReachabilityEvent>(HandleNetworkReachabilityEvent);
            EventSystem.Instance.RemoveListener<PurchaseSucceededEvent>(HandlePurchaseSucceeded);

            AdsManager.OnDisableAdsChanged -= HandleDisableAdsChanged;
        }

        /// <summary>
        /// The flag is ignored, so this refreshes on both gaining and losing focus, and on both
        /// pause and resume.
        /// </summary>
        private void OnApplicationFocus(bool focused) {
            UpdateData();
        }

        private void OnApplicationPause(bool paused) {
            UpdateData();
        }

        /// <summary>
        /// Hides noAdsLabel, then refreshes every UIPurchaseCreditsButton below this menu, inactive
        /// ones included.
        /// </summary>
        public void UpdateData() {
            NGUITools.SetActive(noAdsLabel, false);
            foreach (UIPurchaseCreditsButton purchaseButton in GetComponentsInChildren<UIPurchaseCreditsButton>(true)) {
                purchaseButton.UpdateData();
            }
        }

        private void HandleDisableAdsChanged() {
            UpdateData();
        }

        private void HandlePurchaseSucceeded(PurchaseSucceededEvent e) {
            UpdateData();
            HandleNavigationButton();
        }

        private void HandleUpdateIAPItemsEvent(UpdateIAPItemsEvent ev) {
            UpdateData();
        }

        private void HandleNetworkReachabilityEvent(NetworkReachabilityEvent ev) {
            UpdateData();
        }

        /// <summary>
        /// Picks the button by screen aspect ratio: 1024x768 gives about 1.33 and shows
        /// buttonNormal, while 1920x1080 gives about 1.78 and shows buttonWide. Runs only when
        /// isOfferScreen is set.
        /// </summary>
        private void SwitchEarnCoinsButton() {
            Resolution res = Screen.currentResolution;
            float ratio = (float)res.width/(float)res.height;
            bool isNormal = ratio <= 1.34;
            if (buttonNormal) {
                NGUITools.SetActive(buttonNormal, isNormal);
            }

            if (buttonWide) {
                NGUITools.SetActive(buttonWide, !isNormal);
            }
        }
    }
}
