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
            { "Shop", "UIShopMenu" },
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
            "CYVATRA.Multiplayer.UI.RequestStatusDialog",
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
            if (dailyQuests != null) dailyQuests.GetMethod("Initialize", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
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
        /// GameObject, Transform and widget (NGUI, UGUI and other engine component) references.</summary>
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
                    object value = Blank(field.FieldType, field.Name, owner, depth);
                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        private static object Blank(Type type, string name, Transform owner, int depth)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject)) return Child(owner, name);
            if (type == typeof(Transform)) return Child(owner, name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // Widgets only: the stand-ins' own (engine, NGUI) concrete components, not the game's classes.
                if (type.IsAbstract || type.Assembly == GameAssembly) return null;
                return Child(owner, name).AddComponent(type);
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
