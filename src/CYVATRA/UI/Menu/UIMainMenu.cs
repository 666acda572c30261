/*
 * Main menu screen built on UIMDSMenu. Awake loads the local player, starts an IAP connection if
 * none exists and wires each assigned button to its handler. OnEnable decides which promotion
 * buttons are visible, lays the button container out again and refreshes the news entry. After the
 * activation tween, a one-time warning dialog appears on iPhone before the daily login reward. On
 * device, Escape sends the app to the background instead of navigating back, and the social-page
 * button opens a web link when the app link does not pause the game within one second.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Localization;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Ads;
using CYVATRA.GameLogic;
using CYVATRA.Platform;
using CYVATRA.Platform.IAP;
using CYVATRA.Platform.IAP.Components;
using CYVATRA.Platform.News;
using CYVATRA.Shop;
using CYVATRA.Shop.Packages.Unlockables;
using CYVATRA.ThirdParty;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.UI.Menu {
public sealed class UIMainMenu : UIMDSMenu {
    [HeaderAttribute("Buttons")]
    [SerializeField] private GameObject startButton;
    [SerializeField] private GameObject achievementsButton;
    [SerializeField] private GameObject optionsButton;
    [SerializeField] private GameObject facebookButton;
    [SerializeField] private GameObject cyvatra2PromotionButton;
    [SerializeField] private UIWidgetContainer buttonContainer;
    [SerializeField] private GameObject dealPromotionButton;

    /// <summary>
    /// These references are required; unlike the optional buttons above, they are used without null
    /// checks.
    /// </summary>
    [HeaderAttribute("News")]
    [VerifyNotNull]
    [SerializeField] private UISprite newsImage;
    [VerifyNotNull]
    [SerializeField] private UILabel newsTitleLabel;
    [VerifyNotNull]
    [SerializeField] private GameObject newsButton;

    private INews currentNews;
    /// <summary>
    /// OnApplicationPause sets this flag, and OpenFacebookPage reads it to tell whether its app
    /// link took the user out of the game.
    /// </summary>
    private bool leftApp;

    protected override void Awake() {
        base.Awake();

        LocalPlayer.Instance.Load();

        // Connect to iap service in case something had changed.
        if (!IAPManager.Instance.IsConnected) {
            // hide fancy connecting dialog
            IAPManager.Instance.ShowConnectingDialogs = false;

            IAPManager.Instance.TryConnect();

            //enable fancy connecting dialog after initial connect
            IAPManager.Instance.ShowConnectingDialogs = true;
        }

        // Setup the buttons
        if (startButton) {
            UIEventListener.Get(startButton).onClick = HandleStartButtonClickEvent;
        }

        if (achievementsButton) {
            UIEventListener.Get(achievementsButton).onClick = HandleAchievementsButtonClickEvent;
        }

        if (optionsButton) {
            UIEventListener.Get(optionsButton).onClick = HandleOptionsButtonClickEvent;
        }

        if (facebookButton) {
            UIEventListener.Get(facebookButton).onClick = HandleFacebookButtonClickEvent;
        }

        if (cyvatra2PromotionButton) {
            UIEventListener.Get(cyvatra2PromotionButton).onClick = HandleCYVATRA2PromotionClickEvent;
        }

        if (dealPromotionButton) {
            UIEventListener.Get(dealPromotionButton).onClick = HandleDealPromotionButtonClickEvent;
        }

        // The news button is wired unconditionally; UpdateNews hides it later when there is no
        // news.
        UIEventListener.Get(newsButton).onClick = HandleNewsButtonClickEvent;
    }

    protected override void OnEnable() {
        base.OnEnable();

        if (cyvatra2PromotionButton) {
            // Shown only when the "cyvatra2promo" config is exactly "1". A missing, empty or any other
            // value hides it.
            cyvatra2PromotionButton.SetActive(IsCYVATRA2PromotionEnabled());
        }

        // enable the promotion button if there is one
        if (dealPromotionButton) {
            dealPromotionButton.SetActive(LocalPlayer.DealPromotionActive);
        }

        if (achievementsButton) {
            achievementsButton.SetActive(false);
        }

        // Called after all SetActive changes, so the layout closes the gaps left by hidden
        // buttons.
        buttonContainer.Reposition();

        UpdateNews();
    }

    private bool IsCYVATRA2PromotionEnabled() {
        string config = SpilCYVATRA.Instance.GetConfig("cyvatra2promo");
        return !string.IsNullOrEmpty(config) && config.Equals("1");
    }

    public override void Activate(Action onComplete) {
        base.Activate(() => {
                      // The flag is cleared at once on every platform, so the warning can appear
                      // only on the very first start, and only on iPhone.
                      bool firstAppStart = PlayerPrefsManager.GetBool("FirstAppStart", true);
                      PlayerPrefsManager.SetBool("FirstAppStart", false);
                      
                      if (Application.platform == RuntimePlatform.IPhonePlayer && firstAppStart) {
                          // ShowDailyLogin is passed as the dialog's callback, so the login reward
                          // follows the warning.
                          MoneyWarningDialogue.Instance.Show(ShowDailyLogin);
                      } else {
                          ShowDailyLogin();
                      }
                      
                      // onComplete runs right away, without waiting for the warning dialog or the
                      // daily login.
                      if (onComplete != null) {
                          onComplete();
                      }});
    }

    private void ShowDailyLogin() {
        RewardManager.Instance.ShowDailyLogin();
    }

    private void HandleStartButtonClickEvent(GameObject go) {
        MenuManager.Instance.ActivateMenu("WorldSelection", null);
    }

    private void HandleAchievementsButtonClickEvent(GameObject go) {
    }

    /// <summary>
    /// The options menu is activated inside the fade-in callback, while the screen is fully
    /// covered, and the fade-out starts right after.
    /// </summary>
    private void HandleOptionsButtonClickEvent(GameObject go) {
        CameraFade.FadeIn(() => {
                          MenuManager.Instance.ActivateMenu("OptionsMenu", null, MenuDeactivationType.None);
                          CameraFade.FadeOut();
                          });
    }

    private void HandleFacebookButtonClickEvent(GameObject go) {
        elbeRo.General.Coroutine.Create(OpenFacebookPage());
    }

    private void HandleCYVATRA2PromotionClickEvent(GameObject button) {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.sequel");
    }

    /// <summary>
    /// Tries the app link first and waits one second. If the app was paused in the meantime, the
    /// link opened elsewhere and the web link is skipped; otherwise the web page opens. leftApp is
    /// cleared at the start and after a detected pause, so an older pause does not count.
    /// </summary>
    private IEnumerator OpenFacebookPage() {
        leftApp = false;
        Application.OpenURL("fb://page/100000000000000");
        yield return new WaitForSeconds(1);
        if (leftApp) {
            leftApp = false;
        } else {
            Application.OpenURL("https://www.facebook.com/100000000000000");
        }
    }

    /// <summary>
    /// Only pausing sets the flag, not resuming, so after returning to the game it stays true until
    /// OpenFacebookPage reads it.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            leftApp = true;
        }
    }

    //##################################################################################################################
    // NAVIGATION BUTTON
    //##################################################################################################################

    protected override void HandleNavigationButton() {
        // Replaces back navigation. On device, with no dialog open, the current Android activity
        // is moved to the background through the Java UnityPlayer class, and the app keeps
        // running.
        if (!Application.isEditor && !MenuManager.Instance.IsAnyDialogActive) {
            AndroidJavaClass pluginPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject pluginActivity = pluginPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            pluginActivity.Call<bool>("moveTaskToBack", true);
        }
    }
    
    private void HandleNewsButtonClickEvent(GameObject button) {
        if (currentNews != null) {
            currentNews.OnClick();
        }
    }
    
    private void HandleDealPromotionButtonClickEvent(GameObject go) {
        // Reads the deal's target unlockable. When it is missing, a warning naming the deal item
        // is logged and no menu opens.
        PromotionDealComponent promoDeal = LocalPlayer.CurrentDealPromotion.GetComponent<PromotionDealComponent>();
        AbstractUnlockable targetUnlockable = promoDeal.TargetUnlockable;

        if (targetUnlockable) {
            // CurrentShopItem is set only when the ShopBuy menu is a UIShopBuyMenu. The fade and
            // the activation of that menu happen either way, and the fade-out starts once
            // activation completes.
            elbeRo.UI.Window.Menu shopMenu = MenuManager.Instance.GetMenu("ShopBuy");
            if (shopMenu is UIShopBuyMenu) {
                ShopManager.CurrentShopItem = targetUnlockable;
            }
            
            CameraFade.FadeIn(() => {
                              MenuManager.Instance.ActivateMenu(shopMenu, () => CameraFade.FadeOut());
                              });
        } else {
            Debug.LogWarning("Trying to open an incompatible IAP item as a promotion deal: " + promoDeal.DealItem.name);
        }
    }
    
    /// <summary>
    /// The latest news decides whether the button is visible. Title and image are rewritten only
    /// when news exists, so with no news the hidden button keeps its old content.
    /// </summary>
    private void UpdateNews() {
        currentNews = NewsDatabase.GetLatestNews();
        newsButton.SetActive(currentNews != null);
        if (currentNews != null) {
            newsTitleLabel.text = currentNews.GetLocalizedTitle();
            newsImage.ApplySerializedSprite(currentNews.GetImage());
        }
    }
}
}
