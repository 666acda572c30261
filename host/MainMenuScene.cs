// The MainMenu scene, the boot scene: the UI root with the MenuManager, its menus (the splash screen
// first, then the main menu and the menus it opens) and the modal dialogs it lists, and the
// developer console, achievement checker and push notification manager. The game's classes are
// looked up by name, so the scene holds what is in the build: a menu whose class is not in it yet
// gets a blank menu of the same name, anything else is left out (the start says which).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CYVATRA.GameLogic;
using CYVATRA.UI.Menu;
using elbeRo.UI.Window;
using UnityEngine;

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
        };

        /// <summary>Scene-placed singletons outside the menus.</summary>
        private static readonly string[] Singletons =
        {
            "CYVATRA.DebugConsole.DeveloperConsole", "CYVATRA.Social.AchievementChecker",
            "CYVATRA.Platform.PushNotifications.PushNotificationManager", "CYVATRA.RewardManager",
        };

        private static readonly Assembly GameAssembly = typeof(MenuManager).Assembly;
        private static readonly List<string> notInBuild = new List<string>();

        /// <summary>What the Unity player's boot scene runs once through a component before the first menu:
        /// the game settings and the daily quests (nothing in the game's code calls these).</summary>
        public static void InitializeGame()
        {
            GameSettings.Initialize();
            Type dailyQuests = GameAssembly.GetType("CYVATRA.Game.DailyQuest.DailyQuestManager");
            if (dailyQuests != null)
            {
                // A program started again in the same process (as the tests do) drops the quests of the one before
                // and reads its saved player, as a new process does on first use.
                dailyQuests.GetMethod("Shutdown", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                CYVATRA.LocalPlayer.Instance.Load();
                dailyQuests.GetMethod("Initialize", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
            }
            else Console.WriteLine("[Host] not in the build yet: CYVATRA.Game.DailyQuest.DailyQuestManager");
        }

        public static void Build()
        {
            notInBuild.Clear();
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";

            GameObject uiRoot = new GameObject("UI Root", typeof(UIRoot), typeof(UIPanel));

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

            GameObject movieBars = Child(uiRoot.transform, "MovieBars");
            Fill(Child(movieBars.transform, "MovieBarTop").AddComponent<CYVATRA.UI.MovieBar>());
            Fill(Child(movieBars.transform, "MovieBarBottom").AddComponent<CYVATRA.UI.MovieBar>());

            GameObject manager = Child(uiRoot.transform, "MenuManager");
            Dictionary<string, Menu> menus = new Dictionary<string, Menu>();
            for (int i = 0; i < Menus.GetLength(0); i++)
            {
                Type type = GameAssembly.GetType(Menus[i, 1]);
                if (type == null)
                {
                    notInBuild.Add(Menus[i, 1] + " (a blank menu stands for " + Menus[i, 0] + ")");
                    type = typeof(UIMDSMenu);
                }
                GameObject menu = Child(manager.transform, Menus[i, 0]);
                menu.SetActive(false);
                menus[Menus[i, 0]] = (Menu)Fill(menu.AddComponent(type));
            }
            Set(menus["SplashScreen"], "duration", 0.5f);
            Set(menus["SplashScreen"], "nextMenu", menus["MainMenu"]);
            // The world and level grids the selection menus fill, from their prefabs in Resources.
            foreach (string[] grid in new[] { new[] { "WorldSelection", "UI/WorldSelectionGrid" }, new[] { "LevelSelect", "UI/LevelSelectionGrid" } })
            {
                GameObject prefab = Resources.Load<GameObject>(grid[1]);
                if (prefab != null) UnityEngine.Object.Instantiate(prefab, menus[grid[0]].transform).name = "Grid";
            }
            MenuManager menuManager = manager.AddComponent<MenuManager>();
            Set(menuManager, "startMenu", Menus[0, 0]);
            Set(menuManager, "modalDialogs", dialogs.ToArray());

            foreach (string typeName in Singletons)
            {
                // The developer console stays across scene loads: back in the main menu it is there already.
                Type type = GameAssembly.GetType(typeName);
                if (type == null || !UnityEngine.Object.FindObjectOfType(type)) Create(typeName, null, true);
            }

            // Scene objects saved as prefabs in Resources (their data is set up there).
            foreach (string prefabPath in new[] { "Social/AchievementsManager" })
            {
                GameObject prefab = Resources.Load<GameObject>(prefabPath);
                if (prefab != null) UnityEngine.Object.Instantiate(prefab).name = prefab.name;
            }

            if (notInBuild.Count > 0) Console.WriteLine("[Host] not in the build yet: " + string.Join(", ", notInBuild));
        }

        /// <summary>An object named after the class, holding it, or null (noted) when the class is not in the build.</summary>
        private static GameObject Create(string typeName, Transform parent, bool active)
        {
            Type type = GameAssembly.GetType(typeName);
            if (type == null)
            {
                notInBuild.Add(typeName);
                return null;
            }
            GameObject go = parent == null ? new GameObject(type.Name) : Child(parent, type.Name);
            go.SetActive(active);
            Fill(go.AddComponent(type));
            return go;
        }

        private static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Gives the component's empty serialized fields what a saved scene gives them: empty strings,
        /// arrays and lists, new plain serializable objects, and blank child objects named after the field for
        /// GameObject (a button with its collider), Transform, Texture (1x1) and widget (NGUI, UGUI and other engine component)
        /// references, and the game's own components where [VerifyNotNull] requires them.</summary>
        private static Component Fill(Component component)
        {
            FillFields(component, component.transform, 0);
            return component;
        }

        private static void FillFields(object target, Transform owner, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))) continue;
                    if (field.GetValue(target) != null) continue;
                    object value = Blank(field.FieldType, field.Name, owner, depth, field.IsDefined(typeof(elbeRo.AssetVerifier.Attributes.VerifyNotNullAttribute), true));
                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        private static object Blank(Type type, string name, Transform owner, int depth, bool verifiedNotNull)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
            {
                // A button (an NGUI widget the code clicks and switches) has its collider.
                GameObject go = Child(owner, name);
                if (name.EndsWith("Button", StringComparison.OrdinalIgnoreCase)) go.AddComponent<BoxCollider>();
                return go;
            }
            if (type == typeof(Transform)) return Child(owner, name).transform;
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Widgets: the stand-ins' own (engine, NGUI) concrete components; the game's classes only where the
                // asset verifier requires them set ([VerifyNotNull]), filled the same way before they wake.
                if (type.IsAbstract) return null;
                if (type.Assembly != GameAssembly) return Child(owner, name).AddComponent(type);
                if (!verifiedNotNull || depth > 0) return null;
                GameObject part = Child(owner, name);
                part.SetActive(false);
                Component component = part.AddComponent(type);
                FillFields(component, part.transform, depth + 1);
                part.SetActive(true);
                return component;
            }
            if (depth < 3 && type.IsClass && type != typeof(object) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsSerializable && !type.IsAbstract
                && type.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object plain = Activator.CreateInstance(type);
                FillFields(plain, owner, depth + 1);
                return plain;
            }
            return null;
        }

        private static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
        }
    }
}
