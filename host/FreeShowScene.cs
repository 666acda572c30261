// The FreeShow scene, where single-player, tutorial and coin-mode shows are played: the show camera,
// the show's scene objects (ShowData with the spawn points, the audiences, the background trainer,
// the bonus fish spawner), the arena root, the player's dolphin, and a UI root whose MenuManager holds
// the show's menus (HUD, pause, level complete ...) and dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CYVATRA.UI.Menu;
using elbeRo.UI.Window;
using UnityEngine;
using static Host.Blanks;

namespace Host
{
    public static class FreeShowScene
    {
        /// <summary>Menu names as the show code opens them, with the class of each.</summary>
        private static readonly string[,] Menus =
        {
            { "HUD", "CYVATRA.UI.Menu.UIHUDMenu" },
            { "PreShow", "CYVATRA.UI.Menu.UIPreShowMenu" },
            { "PauseMenu", "CYVATRA.UI.Menu.UIPauseMenu" },
            { "OptionsMenu", "CYVATRA.UI.Menu.UIMDSMenu" },
            { "LevelComplete", "CYVATRA.UI.Menu.UILevelCompleteMenu" },
            { "SkipLevel", "CYVATRA.UI.Menu.UIMDSMenu" },
            { "MoreCoins", "CYVATRA.UI.Menu.UIMoreCoinsMenu" },
            { "Shop", "CYVATRA.UI.Shop.ShopMenu" },
            { "ShopBuy", "UIShopBuyMenu" },
            { "ChartboostVideo", "CYVATRA.UI.Menu.UIChartboostVideoMenu" },
            { "LoadingScreen", "CYVATRA.UI.Menu.UILoadingScreenMenu" },
            { "CustomLevelHUD", "CYVATRA.LevelEditor.UI.CustomLevelHUD" },
            { "CustomLevelComplete", "UICustomLevelComplete" },
        };

        /// <summary>The modal dialogs the show opens.</summary>
        private static readonly string[] Dialogs =
        {
            "CYVATRA.UI.CameraFade", "CYVATRA.UI.UIFingerOverlay", "CYVATRA.UI.Dialogues.UITrainerOverlay",
            "CYVATRA.UI.Dialogues.PowerUpDialogue", "CYVATRA.UI.Dialogues.UIParentalGate",
            "CYVATRA.UI.Dialogues.UIDailyQuestsDialog", "CYVATRA.UI.Dialogues.RecommendedCostumeDialog",
            "CYVATRA.UI.Menu.TryMorePowerfulCostumeDialog", "CYVATRA.Tutorial.UI.UITutorialFinger",
            "CYVATRA.LevelEditor.UI.Dialogues.TestModeFinishedDialogue", "CYVATRA.Game.Missions.UI.QuestDialog",
            "CYVATRA.Social.UIAchievementsOverlay",
        };

        /// <summary>The show's scene singletons, on the "Show" object.</summary>
        private static readonly string[] ShowObjects =
        {
            "CYVATRA.Show.ShowData", "CYVATRA.Show.Audience", "CYVATRA.Show.WetAudience",
            "CYVATRA.Show.ShowBackgroundTrainer", "CYVATRA.Show.Tricks.BonusFishSpawn", "CYVATRA.Tutorial.SwipeManager", "FreeShow",
        };

        /// <summary>The player's dolphin: the body, the agent and its parts.</summary>
        private static readonly string[] DolphinParts =
        {
            "CYVATRA.Physics.Buoyancy", "DolphinBend", "DolphinBendController", "CYVATRA.Game.Dolphin.DolphinSpawner",
            "DolphinCostumes", "DolphinControls", "CYVATRA.Game.Dolphin.Dolphin", "CYVATRA.PowerUps.DolphinPowerUpController",
            "CYVATRA.Game.Dolphin.DolphinFlipControl", "CYVATRA.Show.Tricks.TrickObserver",
        };

        private static readonly Assembly GameAssembly = typeof(MenuManager).Assembly;

        public static void Build()
        {
            GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioSource));
            camera.tag = "MainCamera";
            Add(camera, "CYVATRA.FollowPanCYVATRA");
            Add(camera, "CYVATRA.Show.ShowCamera");

            GameObject show = new GameObject("Show");
            // The spawn points ShowData hands to SpawnDolphin (left and right side).
            Type spawnType = GameAssembly.GetType("CYVATRA.Show.SpawnPosition");
            IList spawnpoints = null;
            if (spawnType != null)
            {
                spawnpoints = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(spawnType));
                string[] sides = { "Left", "Right" };
                for (int i = 0; i < sides.Length; i++)
                {
                    GameObject point = Child(show.transform, "Spawn" + sides[i]);
                    point.transform.position = new Vector3(i == 0 ? -10f : 10f, 0f, 0f);
                    // A spawn position is a plain value: the side and the point's transform.
                    object spawn = Activator.CreateInstance(spawnType);
                    spawnType.GetField("side").SetValue(spawn, Enum.Parse(spawnType.Assembly.GetType("CYVATRA.Show.Side"), sides[i]));
                    spawnType.GetField("transform").SetValue(spawn, point.transform);
                    spawnpoints.Add(spawn);
                }
            }
            foreach (string typeName in ShowObjects)
            {
                Component c = Add(Child(show.transform, Name(typeName)), typeName);
                if (c != null && typeName == "CYVATRA.Show.ShowData" && spawnpoints != null) Set(c, "spawnpoints", spawnpoints);
                // The trainer the background trainer plays its reactions on.
                // The audience's viewers, one sprite per satisfaction point.
                if (c != null && typeName == "CYVATRA.Show.Audience")
                {
                    GameObject viewers = Child(c.transform, "Viewers");
                    for (int v = 0; v < 100; v++) Add(Child(viewers.transform, "Viewer" + v), "CYVATRA.Show.ELBEROSprite");
                    Set(c, "mainAudienceParents", new[] { viewers });
                }
                // The audience's join and leave effects are particle systems.
                if (c != null && typeName == "CYVATRA.Show.Audience")
                    foreach (string effect in new[] { "addAudienceEffect", "removeAudienceEffect" }) c.transform.Find(effect).gameObject.AddComponent<ParticleSystem>();
                // The bonus fish, and a throw force and spin for each of the three fish of a group.
                if (c != null && typeName == "CYVATRA.Show.Tricks.BonusFishSpawn")
                {
                    Set(c, "BonusFishPrefab", Resources.Load<GameObject>("Show/BonusFish"));
                    c.transform.position = new Vector3(0f, 10f, 0f); // thrown from above the pool, they fall back into it
                    Set(c, "force", new[] { new elbeRo.General.MinMaxFloat(-8f, -4f), new elbeRo.General.MinMaxFloat(-2f, 2f), new elbeRo.General.MinMaxFloat(4f, 8f) });
                    Set(c, "torque", new[] { new elbeRo.General.MinMaxFloat(-1f, 1f), new elbeRo.General.MinMaxFloat(-1f, 1f), new elbeRo.General.MinMaxFloat(-1f, 1f) });
                }
                if (c != null && typeName == "CYVATRA.Show.ShowBackgroundTrainer") Set(c, "trainerInstance", Add(Child(c.transform, "Trainer"), "CYVATRA.Show.Trainer"));
            }

            new GameObject("Arena");

            GameObject dolphin = new GameObject("Dolphin", typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource));
            dolphin.tag = "Player";
            foreach (string typeName in DolphinParts) Add(dolphin, typeName);
            // The swipe scheme's trail, drawn where the finger goes.
            DolphinControls controls = dolphin.GetComponent<DolphinControls>();
            controls.swipeControl.SwipeTrailPrefab = Resources.Load<GameObject>("Show/SwipeTrail");
            // The dolphin model's animation, with blank clips under the names the bend finds them by.
            Transform model = dolphin.transform.Find("animationTarget");
            if (model != null && model.GetComponent<Animation>() != null)
                foreach (string clip in new[] { "swim", "bend_in", "bend_out", "blink", "yawn", "turn_in", "turn_out", "nod", "fail" })
                    model.GetComponent<Animation>().AddClip(new AnimationClip(), clip);

            GameObject uiRoot = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));
            List<GameObject> dialogs = new List<GameObject>();
            foreach (string typeName in Dialogs)
            {
                GameObject dialog = Child(uiRoot.transform, Name(typeName));
                dialog.SetActive(false);
                if (Add(dialog, typeName) != null) dialogs.Add(dialog);
                else UnityEngine.Object.Destroy(dialog);
                // The tutorial finger plays its tap and swipe on the finger's animator.
                Transform finger = dialog.transform.Find("finger");
                if (finger != null && finger.GetComponent<Animator>() == null) finger.gameObject.AddComponent<Animator>();
            }
            MainMenuScene.AddDailyQuestItems(uiRoot);
            GameObject movieBars = Child(uiRoot.transform, "MovieBars");
            // The bars slide in from the top and bottom edges (target: their shown height).
            // Each bar is an NGUI panel of its own, enabled while the bar shows.
            GameObject topBar = Child(movieBars.transform, "MovieBarTop");
            GameObject bottomBar = Child(movieBars.transform, "MovieBarBottom");
            topBar.AddComponent<UIPanel>();
            bottomBar.AddComponent<UIPanel>();
            CYVATRA.UI.MovieBar top = topBar.AddComponent<CYVATRA.UI.MovieBar>();
            CYVATRA.UI.MovieBar bottom = bottomBar.AddComponent<CYVATRA.UI.MovieBar>();
            Fill(top);
            Fill(bottom);
            top.target = 80f;
            bottom.target = -80f;
            top.speed = bottom.speed = 400f;

            GameObject manager = Child(uiRoot.transform, "MenuManager");
            for (int i = 0; i < Menus.GetLength(0); i++)
            {
                Type type = GameType(Menus[i, 1]);
                GameObject menu = Child(manager.transform, Menus[i, 0]);
                menu.SetActive(false);
                // The shop's menus as in the main menu's scene (its blanks and parts).
                if (Menus[i, 0].StartsWith("Shop")) Blanks.Fill(menu.AddComponent(type), GameParts.Verified);
                else Fill(menu.AddComponent(type));
                // The start popup the show's UI intro finds under the menu manager, beside the menus: found whichever is up (the shop from the power-up offer).
                if (Menus[i, 0] == "PreShow") Add(Child(manager.transform, "GamePopup"), "CYVATRA.UI.UIGamePopup");
                // The level screens' widgets the code uses unchecked, from their prefabs in Resources: the HUD's
                // score display, the level-complete screen's bar (stars, score, coins) and its proceed and retry buttons.
                if (Menus[i, 0] == "HUD" || Menus[i, 0] == "CustomLevelHUD") Set(menu.GetComponent(type), "leftScoreDisplay", Part(menu, "UI/ScoreDisplay"));
                // The message a scored bonus pops up (its text, points and combo), from its prefab.
                if (Menus[i, 0] == "HUD" || Menus[i, 0] == "CustomLevelHUD") Set(menu.GetComponent(type), "messagePrefab", Resources.Load<GameObject>("UI/ScoreMessage").GetComponent<CYVATRA.UI.Score.ScoreMessageCYVATRA>());
                // Skipping a level for coins: the HUD's button opens the SkipLevel menu, whose accept button pays,
                // pends the next level's unlock and goes back to the level selection.
                if (Menus[i, 0] == "HUD") Add(Child(menu.transform, "skipLevelButton"), "CYVATRA.UI.UISkipLevelButton");
                if (Menus[i, 0] == "SkipLevel")
                {
                    Component accept = Add(Child(menu.transform, "acceptButton"), "CYVATRA.UI.UIAcceptSkipLevelButton");
                    if (accept != null) { Set(accept, "levelName", "MainMenu"); Set(accept, "menu", "LevelSelect"); }
                }
                if (Menus[i, 0] == "LevelComplete")
                {
                    Set(menu.GetComponent(type), "finishBar", Part(menu, "UI/FinishScreenBar"));
                    Set(menu.GetComponent(type), "proceedButtons", new[] { Child(menu.transform, "proceedButton") });
                    Set(menu.GetComponent(type), "retryButtons", new[] { Child(menu.transform, "retryButton") });
                    Set(menu.GetComponent(type), "removeAdsSKU", "remove_ads"); // the remove-ads button's store item, as the scene file sets it
                }
            }
            MainMenuScene.AddShopParts(manager.transform.Find("Shop").GetComponent<Menu>(), manager.transform.Find("ShopBuy").GetComponent<Menu>());
            MainMenuScene.AddCoinPacks(manager.transform.Find("MoreCoins").GetComponent<Menu>(), null);
            // No start menu: the show's actions open the menus.
            MenuManager menuManager = manager.AddComponent<MenuManager>();
            // The values a show's StartTutorial action gives to the tutorial's parameters.
            Add(manager, "CYVATRA.Tutorial.TutorialParameterMapping");
            Set(menuManager, "startMenu", string.Empty);
            Set(menuManager, "modalDialogs", dialogs.ToArray());
            manager.AddComponent<MenuHistory>(); // the menus' back buttons (pause menu's continue) go back through it

            // The achievements manager and the power-ups (under their manager), prefabs in Resources as in the main menu's scene.
            foreach (string prefabPath in new[] { "Social/AchievementsManager", "PowerUps/PowerUpManager" })
            {
                GameObject prefab = Resources.Load<GameObject>(prefabPath);
                if (prefab != null && GameObject.Find(prefab.name) == null) UnityEngine.Object.Instantiate(prefab, prefabPath.StartsWith("PowerUps") ? show.transform : null).name = prefab.name;
            }

        }

        /// <summary>Adds the named class to the object with blank serialized widgets.</summary>
        private static Component Add(GameObject go, string typeName)
        {
            Type type = GameType(typeName);
            Component existing = go.GetComponent(type);
            return existing != null ? existing : Fill(go.AddComponent(type));
        }

        private static Component Fill(Component component)
        {
            return Blanks.Fill(component, GameParts.None);
        }

        /// <summary>A copy of the prefab under the parent; its first script, or null when the prefab is not there.</summary>
        private static Component Part(GameObject parent, string prefabPath)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabPath);
            if (prefab == null) return null;
            GameObject part = UnityEngine.Object.Instantiate(prefab, parent.transform);
            part.name = prefab.name;
            return part.GetComponent<MonoBehaviour>();
        }

        private static string Name(string typeName)
        {
            return typeName.Substring(typeName.LastIndexOf('.') + 1);
        }

    }
}
