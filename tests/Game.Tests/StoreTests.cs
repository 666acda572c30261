/*
 * Each test drives the game's store, ad and notification code through the engine frame loop, in
 * its own empty data folder so that credits, purchases and ad limits start from nothing. A test
 * connects the store or builds objects, fires a click or a simulated purchase, and then runs a few
 * frames with EngineLoop.Run so that answers delivered on later frames arrive. It then checks the
 * captured events and the player state. Listeners added to the shared EventSystem or AdsManager
 * are removed before the asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CYVATRA;
using CYVATRA.Ads;
using CYVATRA.Events.IAP;
using CYVATRA.Platform.IAP;
using CYVATRA.Platform.News;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Shop;
using CYVATRA.ThirdParty;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Menu;
using CYVATRA.UI.Shop;
using elbeRo.UI.Window;
using elbeRo.EventSystems;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The store (over the unpaid billing stand-in), reward videos and local notifications.
    public class StoreTests
    {
        /// <summary>
        /// Resets the engine before switching folders, so objects and cached worlds left by an
        /// earlier test are gone when this test's program loads.
        /// </summary>
        private static void WithNewDataFolder(Action test)
        {
            TestData.ResetEngine();
            TestData.WithNewDataFolder(test);
        }


        // Connects as the main menu does and waits for the store's answers.
        private static IAPManager Connect()
        {
            // The connection is not complete when TryConnect returns; IsConnected is only checked
            // after five frames have let the store's answers come in.
            IAPManager.Instance.TryConnect();
            EngineLoop.Run(5);
            Assert.True(IAPManager.Instance.IsConnected);
            return IAPManager.Instance;
        }

        [Fact]
        public void PurchaseOnTheUnpaidStoreCreditsNothingAndIsCanceled()
        {
            WithNewDataFolder(() =>
            {
                Connect();
                new GameObject("ParentalGate").AddComponent<UIParentalGate>();
                var button = new GameObject("BuyCoins").AddComponent<UIPurchaseCreditsButton>();
                // The sku set here is what the cancel event must carry back in the assert below.
                SetField(button, "sku", "coins_small");
                IAPItemSettings canceled = null;
                // If no cancel event arrives, canceled stays null and reading its Sku below
                // throws.
                EventSystem.EventDelegate<PurchaseCanceledEvent> listener = e => canceled = e.Item;
                EventSystem.Instance.AddListener(listener);

                button.SendMessage("OnClick");
                EngineLoop.Run(3);
                // Removed before asserting so the shared event system no longer writes into this
                // closure once the test ends.
                EventSystem.Instance.RemoveListener(listener);

                Assert.Equal("coins_small", canceled.Sku);
                Assert.Equal(0, LocalPlayer.GetCredits());
                Assert.False(AdsManager.AllAdsDisabled);
            });
        }

        [Fact]
        public void PaidPurchaseCreditsItsCoinPackAndDisablesAds()
        {
            WithNewDataFolder(() =>
            {
                Connect();
                bool succeeded = false;
                // Only a non-restored purchase of coins_large counts as success.
                EventSystem.EventDelegate<PurchaseSucceededEvent> listener = e => succeeded = e.Item.Sku == "coins_large" && !e.Restored;
                EventSystem.Instance.AddListener(listener);
                bool? disabledWhenTold = null;
                // The ?? keeps only the first value, so this records AllAdsDisabled as seen by the
                // first change notification.
                Action adsChanged = () => disabledWhenTold = disabledWhenTold ?? AdsManager.AllAdsDisabled;
                AdsManager.OnDisableAdsChanged += adsChanged;

                // Hands the billing manager a purchase in Purchased state, with its time in Unix
                // milliseconds, as if the billing service had reported it.
                GoogleIABManager.SimulatePurchaseForTest(new GooglePurchase {
                    productId = "coins_large", orderId = "test-order", purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
                    purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
                EngineLoop.Run(3);
                EventSystem.Instance.RemoveListener(listener);
                AdsManager.OnDisableAdsChanged -= adsChanged;

                Assert.True(succeeded);
                // The folder is new and credits start at zero, so the whole 6000 comes from this
                // pack.
                Assert.Equal(6000, LocalPlayer.GetCredits());
                Assert.True(AdsManager.AllAdsDisabled);
                // The first listener call already reads the new value.
                Assert.True(disabledWhenTold);
            });
        }

        [Fact]
        public void RestoreButtonWithAnEmptyInventoryIsTickedAndRestoresNothing()
        {
            WithNewDataFolder(() =>
            {
                IAPManager iap = Connect();
                var go = new GameObject("Restore");
                // The object is inactive while its components and fields are set, and is activated
                // only at the end, so the button's startup already sees the checkmark and alpha
                // container.
                go.SetActive(false);
                go.AddComponent<BoxCollider>();
                var button = go.AddComponent<UIRestoreTransactionsButton>();
                var checkmark = new GameObject("Checkmark");
                SetField(button, "checkmarkSprite", checkmark);
                SetField(button, "alphaContainer", new GameObject("Alpha").AddComponent<UIWidget>());
                go.SetActive(true);

                go.SendMessage("OnClick");
                EngineLoop.Run(3);
                // IsRestoring is static, so it is cleared here to keep it from carrying into later
                // tests.
                IAPManager.IsRestoring = false;

                // With nothing to restore, the button still shows its tick and disables its
                // collider.
                Assert.True(checkmark.activeSelf);
                Assert.False(go.GetComponent<Collider>().enabled);
                Assert.False(iap.HasPurchased("remove_ads"));
                Assert.False(AdsManager.AllAdsDisabled);
            });
        }

        [Fact]
        public void RewardVideoCountsAgainstTheDailyLimitOfItsLocationOnly()
        {
            WithNewDataFolder(() =>
            {
                // The wrapper asks for a video when it starts; the answer comes a frame later.
                Assert.NotNull(SpilCYVATRA.Instance);
                // Two frames let the video answer arrive before one is shown.
                EngineLoop.Run(2);
                bool? watched = null;

                AdsManager.ShowRewardedVideo(success => watched = success, AdLocation.SpinWheel);
                EngineLoop.Run(4);

                Assert.True(watched);
                // Watching at SpinWheel uses up that location's daily limit but leaves
                // SpinWheelAdditional untouched.
                Assert.True(AdsManager.IsDailyLimitReached(AdLocation.SpinWheel));
                Assert.False(AdsManager.IsDailyLimitReached(AdLocation.SpinWheelAdditional));
            });
        }

        [Fact]
        public void NotificationIsScheduledAndCancelled()
        {
            WithNewDataFolder(() =>
            {
                // The predicate accepts every entry, so this is the database's first notification.
                PushNotificationSettings notification = PushNotificationDatabase.GetNotifications(n => true).First();

                PushNotificationManager.SetupNotification(notification, TimeSpan.FromHours(2));
                // The most recently scheduled entry is the one just set up.
                LocalNotifications.Notification scheduled = LocalNotifications.Scheduled.Last();
                Assert.Equal(notification.LocalizedMessage, scheduled.message);
                // Scheduling alone does not mark the notification as shown.
                Assert.False(notification.WasShown);

                PushNotificationManager.CancelNotification(notification);
                // Cancelling removes that same scheduled entry.
                Assert.DoesNotContain(scheduled, LocalNotifications.Scheduled);
            });
        }

        [Fact]
        public void TheNewsButtonOpensTheShopAtItsOutfitUntilTheOutfitIsBought()
        {
            WithNewDataFolder(() =>
            {
                // The program as the host starts it, up to the main menu.
                PlayerPrefs.Reload();
                // With this builder in place, LoadScene builds the menu from Host.Scenes.Build.
                SceneManager.SceneBuilder = Host.Scenes.Build;
                Host.MainMenuScene.InitializeGame();
                SceneManager.LoadScene("MainMenu");
                // Thirty frames of 1/30 s each give one second of game time for the menu to come
                // up.
                EngineLoop.Run(30, 1f / 30f);
                GameObject newsButton = GameObject.Find("UI Root/MenuManager/MainMenu/newsButton");
                Assert.True(newsButton.activeSelf);

                EngineInput.Click(newsButton);
                EngineLoop.Run(10, 1f / 30f);

                Assert.Equal("Shop", MenuManager.Instance.CurrentMenu.name);
                Assert.Equal(ShopCategoryType.Outfits, AbstractShopMenu.CurrentCategory);
                // Buying the costume from the latest outfit news makes GetLatestNews return null,
                // so the button no longer has an outfit to open.
                CostumeManager.BuyCostume(((OutfitNews)NewsDatabase.GetLatestNews()).Costume);
                Assert.Null(NewsDatabase.GetLatestNews());
            });
        }
    }
}
