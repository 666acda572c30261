// The MainMenu scene, the boot scene: the UI root with the MenuManager, its menus (the splash screen
// first, then the main menu and the menus it opens) and the modal dialogs it lists, and the
// developer console, achievement checker and push notification manager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CYVATRA.GameLogic;
using CYVATRA.UI.Menu;
using elbeRo.UI.Window;
using UnityEngine;
using static Host.Blanks;

namespace Host
{
    public static class MainMenuScene
    {
        /// <summary>Menu names as the code looks them up, with the class of each; the first is the start menu.</summary>
        private static readonly string[,] Menus =
        {
            { "SplashScreen", "elbeRo.UI.Window.SplashScreen" },
            { "MainMenu", "CYVATRA.UI.Menu.UIMainMenu" },
            { "WorldSelection", "CYVATRA.UI.Menu.UIWorldSelectionMenu" },
            { "LevelSelect", "CYVATRA.UI.Menu.UILevelSelectMenu" },
            { "OptionsMenu", "CYVATRA.UI.Menu.UIMDSMenu" },
            { "Shop", "CYVATRA.UI.Shop.ShopMenu" },
            { "ShopBuy", "UIShopBuyMenu" },
            { "DressUpMenu", "CYVATRA.Game.DressUp.UI.DressUpMenu" },
            { "MoreCoins", "CYVATRA.UI.Menu.UIMoreCoinsMenu" },
            { "MoreCoinsOffer", "CYVATRA.UI.Menu.UIMoreCoinsMenu" },
            { "Leaderboard", "CYVATRA.Multiplayer.UI.LeaderboardMenu" },
            { "LoadingScreen", "CYVATRA.UI.Menu.UILoadingScreenMenu" },
            { "LevelEditorCreate", "CYVATRA.LevelEditor.UI.ListingsMenu" },
            { "LevelEditorNew", "CYVATRA.LevelEditor.UI.ListingsMenu" },
            { "LevelEditorTopRated", "CYVATRA.LevelEditor.UI.ListingsMenu" },
            { "LevelEditorLoad", "CYVATRA.LevelEditor.UI.ListingsMenu" },
            { "CrossPromotionMenu", "CYVATRA.UI.Menu.CrossPromotionMenu" },
            { "ChartboostVideo", "CYVATRA.UI.Menu.UIChartboostVideoMenu" },
        };

        /// <summary>The modal dialogs of MenuManager.modalDialogs.</summary>
        private static readonly string[] Dialogs =
        {
            "CYVATRA.UI.CameraFade", "CYVATRA.UI.UIFingerOverlay", "CYVATRA.Social.UIAchievementsOverlay",
            "CYVATRA.UI.Dialogues.MoneyWarningDialogue", "CYVATRA.UI.Dialogues.DailyLoginBonusDialogue",
            "CYVATRA.UI.Dialogues.DailyLoginRewardDialogue", "CYVATRA.UI.Dialogues.PrizeWheel.UIPrizeWheelDialog",
            "CYVATRA.UI.Dialogues.PrizeWheel.PrizeWheelReward", "CYVATRA.UI.Dialogues.UIParentalGate",
            "CYVATRA.UI.Dialogues.CopyrightDialogue", "CYVATRA.UI.Dialogues.UIDailyQuestsDialog",
            "CYVATRA.UI.Dialogues.UIDailyQuestRewardDialog", "CYVATRA.UI.Dialogues.CostumeRewardDialogue",
            "CYVATRA.UI.Dialogues.RecommendedCostumeDialog", "CYVATRA.UI.Menu.TryMorePowerfulCostumeDialog",
            "CYVATRA.UI.Dialogues.UITrainerOverlay", "CYVATRA.UI.Dialogues.RotateScreenDialogue",
            "CYVATRA.LevelEditor.UI.Dialogues.UnlockAllEditorItemsDialogue", "CYVATRA.Multiplayer.UI.MultiplayerIntroDialog",
            "CYVATRA.Multiplayer.UI.LeaderboardInfoDialog", "CYVATRA.Multiplayer.UI.LeaderboardChallengeDialog",
            "CYVATRA.Multiplayer.UI.LeaderboardRewardDialog", "CYVATRA.Multiplayer.UI.LeagueAssignmentDialog",
            "CYVATRA.Multiplayer.UI.RequestStatusDialog", "CYVATRA.Game.Missions.UI.QuestDialog",
            "CYVATRA.LevelEditor.UI.Dialogues.ErrorMessageDialogue", "UILoadingDialog",
        };

        /// <summary>Scene-placed singletons outside the menus.</summary>
        private static readonly string[] Singletons =
        {
            "CYVATRA.DebugConsole.DeveloperConsole", "CYVATRA.Social.AchievementChecker",
            "CYVATRA.Platform.PushNotifications.PushNotificationManager", "CYVATRA.RewardManager",
            "LimitedItemManager", "QualityDetectionCYVATRA",
        };

        private static readonly Assembly GameAssembly = typeof(MenuManager).Assembly;

        /// <summary>What the Unity player's boot scene runs once through a component before the first menu:
        /// the game settings, the daily quests and the saved mission (nothing in the game's code calls these).</summary>
        public static void InitializeGame()
        {
            GameSettings.Initialize();
            // A program started again in the same process (as the tests do) drops the quests of the one before
            // and reads its saved player, as a new process does on first use.
            CYVATRA.Game.DailyQuest.DailyQuestManager.Shutdown();
            CYVATRA.LocalPlayer.Instance.Load();
            CYVATRA.Game.DailyQuest.DailyQuestManager.Initialize();
            CYVATRA.Game.Missions.QuestManager.Initialize();
        }

        public static void Build()
        {
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";

            GameObject uiRoot = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
            // NGUI's event camera: orthographic, one unit a screen pixel (the wheel's drag and the shop's effect use it).
            Camera uiCamera = Child(uiRoot.transform, "Camera").AddComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = Screen.height / 2f;
            uiCamera.gameObject.AddComponent<UICamera>();

            List<GameObject> dialogs = new List<GameObject>();
            foreach (string typeName in Dialogs)
            {
                GameObject dialog = Create(typeName, uiRoot.transform, false);
                if (dialog != null) dialogs.Add(dialog);
            }

            // The prize wheel's reward item, a prefab.
            Type wheelType = GameAssembly.GetType("CYVATRA.UI.Dialogues.PrizeWheel.UISpinningWheel");
            Component wheel = wheelType == null ? null : uiRoot.GetComponentInChildren(wheelType, true);
            if (wheel != null) Set(wheel, "itemPrefab", Resources.Load<GameObject>("UI/SpinningWheelItem"));
            if (wheel != null) wheel.gameObject.AddComponent<SphereCollider>();

            AddDailyQuestItems(uiRoot);

            // The daily login bonus's row of the next five days: per day its label, coins, background, tick and selection.
            Type dayType = GameAssembly.GetType("CYVATRA.UI.Dialogues.DailyLoginBonusDialogue+Day");
            Component bonus = dayType == null ? null : uiRoot.GetComponentInChildren(dayType.DeclaringType, true);
            if (bonus != null)
            {
                IList days = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(dayType));
                for (int i = 1; i <= 5; i++)
                {
                    Transform slot = Child(bonus.transform, "Day" + i).transform;
                    object day = Activator.CreateInstance(dayType);
                    dayType.GetField("name").SetValue(day, "Day" + i);
                    foreach (string sprite in new[] { "coins", "background", "tick" }) dayType.GetField(sprite).SetValue(day, Child(slot, sprite).AddComponent<UISprite>());
                    foreach (string label in new[] { "day", "coinsLabel" }) dayType.GetField(label).SetValue(day, Child(slot, label).AddComponent<UILabel>());
                    dayType.GetField("selection").SetValue(day, Child(slot, "selection"));
                    days.Add(day);
                }
                Set(bonus, "daySlots", days);
            }

            GameObject movieBars = Child(uiRoot.transform, "MovieBars");
            Fill(Child(movieBars.transform, "MovieBarTop").AddComponent<CYVATRA.UI.MovieBar>());
            Fill(Child(movieBars.transform, "MovieBarBottom").AddComponent<CYVATRA.UI.MovieBar>());

            GameObject manager = Child(uiRoot.transform, "MenuManager");
            Dictionary<string, Menu> menus = new Dictionary<string, Menu>();
            for (int i = 0; i < Menus.GetLength(0); i++)
            {
                Type type = GameType(Menus[i, 1]);
                GameObject menu = Child(manager.transform, Menus[i, 0]);
                menu.SetActive(false);
                menus[Menus[i, 0]] = (Menu)Fill(menu.AddComponent(type));
            }
            // The main menu has no back button (the back key is handled by UIMainMenu itself).
            UnityEngine.Object.Destroy(menus["MainMenu"].transform.Find("backButton").gameObject);
            Set(menus["MainMenu"], "backButton", null);
            // The main menu's prize wheel button: the wheel icon and the time until the next spin.
            GameObject countdown = Child(menus["MainMenu"].transform, "PrizeWheelCountdown");
            countdown.AddComponent<BoxCollider>();
            Component wheelCountdown = Fill(countdown.AddComponent(GameType("CYVATRA.UI.Dialogues.PrizeWheel.PrizeWheelCountdown")));
            Set(wheelCountdown, "rotationTargetDuration", 1f);
            Set(wheelCountdown, "rotationCooldownDuration", 4f);
            // The world selection's quest indicator shows only once a quest has succeeded.
            menus["WorldSelection"].transform.Find("questSucceededIndicator").gameObject.SetActive(false);
            // The options' volume sliders.
            foreach (string slider in new[] { "CYVATRA.UI.Menu.MusicVolumeSlider", "CYVATRA.UI.Menu.SoundVolumeSlider" })
            {
                GameObject go = Child(menus["OptionsMenu"].transform, slider.Substring(slider.LastIndexOf('.') + 1));
                go.AddComponent<BoxCollider>();
                go.AddComponent<UISlider>();
                go.AddComponent(GameType(slider));
            }
            Set(menus["SplashScreen"], "duration", 0.5f);
            Set(menus["SplashScreen"], "nextMenu", menus["MainMenu"]);
            // The cross promotion's promoted app (set in the scene), and the options' more-games button.
            Type promotion = GameAssembly.GetType("CYVATRA.UI.Menu.CrossPromotionMenu+CrossPromotionData");
            if (promotion != null)
            {
                object app = Activator.CreateInstance(promotion);
                promotion.GetField("promoURL").SetValue(app, "https://play.google.com/store/apps/details?id=com.example.sequel");
                promotion.GetField("locaKey").SetValue(app, "CrossPromotion.Sequel");
                Array apps = Array.CreateInstance(promotion, 1);
                apps.SetValue(app, 0);
                Set(menus["CrossPromotionMenu"], "crossPromotions", apps);
            }
            Type moreGames = GameAssembly.GetType("CYVATRA.UI.Menu.MoreGamesButton");
            if (moreGames != null) Child(menus["OptionsMenu"].transform, "moreGamesButton").AddComponent<BoxCollider>().gameObject.AddComponent(moreGames);
            // The world and level grids the selection menus fill, from their prefabs in Resources.
            foreach (string[] grid in new[] { new[] { "WorldSelection", "UI/WorldSelectionGrid" }, new[] { "LevelSelect", "UI/LevelSelectionGrid" } })
            {
                GameObject prefab = Resources.Load<GameObject>(grid[1]);
                if (prefab != null) UnityEngine.Object.Instantiate(prefab, menus[grid[0]].transform).name = "Grid";
            }
            AddShopParts(menus["Shop"], menus["ShopBuy"]);
            AddCoinPacks(menus["MoreCoins"], menus["MoreCoinsOffer"]);
            // The dress-up menu's entry (its label: price, owned or worn), a prefab.
            Set(menus["DressUpMenu"], "itemPrefab", Resources.Load<GameObject>("UI/DressUpItem"));
            // The options menu's restore-purchases button (a button: its collider).
            GameObject restore = Child(menus["OptionsMenu"].transform, "restoreButton");
            restore.AddComponent<BoxCollider>();
            Fill(restore.AddComponent<CYVATRA.UI.UIRestoreTransactionsButton>());
            MenuManager menuManager = manager.AddComponent<MenuManager>();
            // The splash (destroyed once left) starts only the app's first scene; loaded again (after a level) the scene
            // starts at the main menu, which MenuHistory keeps as the back target of the menu the loader opens.
            Set(menuManager, "startMenu", Time.frameCount == 0 ? Menus[0, 0] : "MainMenu");
            Set(menuManager, "modalDialogs", dialogs.ToArray());
            manager.AddComponent<MenuHistory>(); // the menus' back buttons go back through it

            foreach (string typeName in Singletons)
            {
                // The developer console stays across scene loads: back in the main menu it is there already.
                if (!UnityEngine.Object.FindObjectOfType(GameType(typeName))) Create(typeName, null, true);
            }

            // Scene objects saved as prefabs in Resources (their data is set up there); the achievements manager
            // stays across scene loads.
            foreach (string prefabPath in new[] { "Social/AchievementsManager", "PowerUps/PowerUpManager", "Shop/PackItemManager" })
            {
                GameObject prefab = Resources.Load<GameObject>(prefabPath);
                if (prefab != null && GameObject.Find(prefab.name) == null) UnityEngine.Object.Instantiate(prefab).name = prefab.name;
            }
        }

        /// <summary>The shop's parts: the outfit grid (its buy menu buys through it) and the powers grid from their
        /// prefabs, the dolphin preview with its change effect, and the buy menu's button.</summary>
        internal static void AddShopParts(Menu shop, Menu shopBuy)
        {
            GameObject shopGrid = Resources.Load<GameObject>("UI/ShopGrid");
            Transform outfits = shop.transform.Find("outfitsGrid");
            if (shopGrid != null && outfits != null) UnityEngine.Object.Instantiate(shopGrid, outfits).name = "Grid";
            // The Powers category's grid, one cell per power-up of the PowerUpManager.
            GameObject powersGrid = Resources.Load<GameObject>("UI/ShopPowersGrid");
            Transform powers = shop.transform.Find("powersGrid");
            if (powersGrid != null && powers != null) UnityEngine.Object.Instantiate(powersGrid, powers).name = "Grid";
            // The shop's dolphin preview: a chosen costume flies to it (a trail) and is then worn.
            Type preview = GameAssembly.GetType("ShopPreview");
            if (preview != null)
            {
                GameObject dolphin = Child(shop.transform, "ShopPreview");
                dolphin.AddComponent<CapsuleCollider>();
                dolphin.AddComponent(GameAssembly.GetType("DolphinCostumes"));
                Component previewPart = dolphin.AddComponent(preview);
                Set(previewPart, "Trail", Child(dolphin.transform, "Trail"));
                Set(previewPart, "Effect", Resources.Load<GameObject>("UI/CostumeChangeEffect"));
            }
            Type buyType = GameAssembly.GetType("ShopBuy");
            Transform buyButton = shopBuy.transform.Find("buyButton");
            if (buyType != null && buyButton != null)
            {
                Component buy = buyButton.gameObject.AddComponent(buyType);
                Set(buy, "buyButton", buyButton.gameObject);
                Fill(buy);
            }
        }

        /// <summary>The coin menus' purchase buttons, one per coin pack of the store, named after its SKU (on the offer
        /// screen with the offer's old price and countdown), and their earn-coins buttons, which play a rewarded video.</summary>
        internal static void AddCoinPacks(Menu moreCoins, Menu moreCoinsOffer)
        {
            foreach (Menu coinsMenu in new[] { moreCoins, moreCoinsOffer })
            {
                bool offer = coinsMenu == moreCoinsOffer;
                if (coinsMenu == null) continue;
                if (offer) Set(coinsMenu, "isOfferScreen", true);
                foreach (string sku in new[] { "coins_small", "coins_large" })
                {
                    GameObject go = Child(coinsMenu.transform, sku);
                    go.AddComponent<BoxCollider>();
                    Component button = offer ? go.AddComponent<UIPurchaseCreditsButtonOffer>() : go.AddComponent<UIPurchaseCreditsButton>();
                    Set(button, "sku", sku);
                    if (offer) Set(button, "inSaleList", true);
                    Blanks.Fill(button, GameParts.Verified);
                }
                foreach (string earn in new[] { "buttonNormal", "buttonWide" })
                {
                    Transform button = coinsMenu.transform.Find(earn);
                    if (button == null) Set(coinsMenu, earn, (button = Child(coinsMenu.transform, earn).transform).gameObject);
                    if (button.GetComponent<Collider>() == null) button.gameObject.AddComponent<BoxCollider>();
                    Component video = Blanks.Fill(button.gameObject.AddComponent(GameType("CYVATRA.UI.RewardedVideoChecker")), GameParts.Verified);
                    Set(video, "location", coinsMenu.name);
                }
            }
        }

        /// <summary>The daily quests dialog's items (the show's scene has the dialog too), one per quest chain of the data
        /// (three), in chain order.</summary>
        internal static void AddDailyQuestItems(GameObject uiRoot)
        {
            Type questItem = GameAssembly.GetType("CYVATRA.UI.Dialogues.UIDailyQuestsDialogItem");
            Component quests = uiRoot.GetComponentInChildren(GameAssembly.GetType("CYVATRA.UI.Dialogues.UIDailyQuestsDialog") ?? typeof(Transform), true);
            if (questItem == null || quests == null) return;
            Array items = Array.CreateInstance(questItem.BaseType, 3);
            for (int i = 0; i < items.Length; i++)
            {
                Component item = Child(quests.transform, "Quest" + (i + 1)).AddComponent(questItem);
                // The countdown to the next quest and its video button sit inside the countdown's container.
                GameObject container = Child(item.transform, "questCountdownObjectContainer");
                Set(item, "questCountdownObjectContainer", container);
                Set(item, "countdownLabel", Child(container.transform, "countdownLabel").AddComponent<UILabel>());
                GameObject video = Child(container.transform, "watchVideoButton");
                video.AddComponent<BoxCollider>();
                Set(item, "watchVideoButton", video);
                // The active quest's parts sit inside its container, which the row hides during the cooldown.
                GameObject active = Child(item.transform, "activeQuestObjectContainer");
                Set(item, "activeQuestObjectContainer", active);
                Set(item, "finishQuestButton", Child(active.transform, "finishQuestButton").AddComponent<BoxCollider>().gameObject);
                Set(item, "questSucceededCheck", Child(active.transform, "questSucceededCheck"));
                foreach (string label in new[] { "descriptionLabel", "progressLabel", "rewardAmountLabel" })
                    Set(item, label, Child(active.transform, label).AddComponent<UILabel>());
                items.SetValue(Fill(item), i);
            }
            Set(quests, "items", items);
        }

        private static Component Fill(Component component)
        {
            return Blanks.Fill(component, GameParts.Verified);
        }

        /// <summary>An object named after the class, holding it.</summary>
        private static GameObject Create(string typeName, Transform parent, bool active)
        {
            Type type = GameType(typeName);
            GameObject go = parent == null ? new GameObject(type.Name) : Child(parent, type.Name);
            go.SetActive(active);
            Fill(go.AddComponent(type));
            return go;
        }

    }
}
