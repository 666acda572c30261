// The multiplayer parts of the scenes. In the main menu: the Leaderboard menu's listing and prize
// display (the prefab Resources/UI/LeaderboardParts, set into the menu's fields as the scene file
// would). The MultiplayerShow scene, where a 1v1 match against a ghost is played: the FreeShow scene
// (camera, show objects, arena, the player's dolphin, menus and dialogs) plus the opponent's ghost
// dolphin, the recorder of the player's own ghost (on the player's dolphin, whose path it records), the
// intro dialog, and the multiplayer HUD and result menus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.UI;
using elbeRo.Legacy.NGUIExtensions.UI.Transition;
using elbeRo.UI.Window;
using UnityEngine;
using static Host.Blanks;

namespace Host
{
    public static class MultiplayerScene
    {
        private static readonly Assembly GameAssembly = typeof(MenuManager).Assembly;

        /// <summary>The ghost dolphin: a body like the player's, played back by its controls.</summary>
        private static readonly string[] GhostParts =
        {
            "CYVATRA.Physics.Buoyancy", "DolphinCostume", "DolphinBend", "DolphinBendController", "CYVATRA.Multiplayer.GhostControls",
            "CYVATRA.Multiplayer.GhostSpawner", "CYVATRA.Multiplayer.Ghost",
        };

        /// <summary>Menu names as the multiplayer show graph opens them, with the class of each.</summary>
        private static readonly string[,] Menus =
        {
            { "MultiplayerHUD", "CYVATRA.Multiplayer.UI.MultiplayerHUD" },
            { "MultiplayerComplete", "CYVATRA.Multiplayer.UI.MultiplayerCompleteMenu" },
        };

        public static void CompleteLeaderboard()
        {
            GameObject manager = GameObject.Find("MenuManager");
            Transform menu = manager != null ? manager.transform.Find("Leaderboard") : null;
            Type type = GameAssembly.GetType("CYVATRA.Multiplayer.UI.LeaderboardMenu");
            GameObject prefab = Resources.Load<GameObject>("UI/LeaderboardParts");
            if (menu == null || type == null || prefab == null || menu.GetComponent(type) == null) return;

            GameObject parts = UnityEngine.Object.Instantiate(prefab, menu);
            parts.name = "Parts";
            Component leaderboard = menu.GetComponent(type);
            Set(leaderboard, "grid", parts.transform.Find("ScrollView/Grid").GetComponent(GameAssembly.GetType("CYVATRA.Multiplayer.UI.LeaderboardListing")));
            Set(leaderboard, "prizeDisplay", parts.transform.Find("PrizeDisplay").GetComponent(GameAssembly.GetType("CYVATRA.Multiplayer.UI.LeaderboardPrizeDisplay")));
            // The league buttons under their container, each with its selected and unselected art.
            Transform container = menu.Find("leagueButtonContainer");
            List<LeagueButton> buttons = new List<LeagueButton>();
            foreach (LeagueType league in new[] { LeagueType.Bronze, LeagueType.Silver, LeagueType.Gold })
            {
                GameObject button = Child(container, league + "Button");
                button.AddComponent<BoxCollider>();
                buttons.Add(new LeagueButton
                {
                    league = league, button = button,
                    activeSprite = Child(button.transform, "activeSprite").AddComponent<UISprite>(),
                    inactiveSprite = Child(button.transform, "inactiveSprite").AddComponent<UISprite>(),
                });
            }
            Set(leaderboard, "leagueButtons", buttons);
            // The locked panel holds the locked and the loading states, the locked one its rating and icon.
            Transform locked = menu.Find("lockedPanel");
            foreach (string state in new[] { "lockedContainer", "loadingContainer", "loadingFailedContainer" }) menu.Find(state).SetParent(locked, false);
            foreach (string part in new[] { "lockedRatingLabel", "lockedLeagueIcon" }) menu.Find(part).SetParent(locked.Find("lockedContainer"), false);
            // The info dialog's own prize display (the league's prizes and previous winners).
            Type infoType = GameAssembly.GetType("CYVATRA.Multiplayer.UI.LeaderboardInfoDialog");
            Transform info = infoType == null ? null : manager.transform.parent.Find(infoType.Name);
            if (info != null)
                Set(info.GetComponent(infoType), "prizeDisplay", UnityEngine.Object.Instantiate(prefab.transform.Find("PrizeDisplay").gameObject, info)
                    .GetComponent(GameAssembly.GetType("CYVATRA.Multiplayer.UI.LeaderboardPrizeDisplay")));
        }

        public static void BuildShow()
        {
            FreeShowScene.Build();

            // Put together inactive, so the parts wake up with their fields filled.
            GameObject ghost = new GameObject("Ghost", typeof(Rigidbody), typeof(CapsuleCollider));
            ghost.SetActive(false);
            foreach (string typeName in GhostParts) Add(ghost, typeName);
            ghost.SetActive(true);
            Transform model = ghost.transform.Find("animationTarget");
            if (model != null && model.GetComponent<Animation>() != null)
                foreach (string clip in new[] { "swim", "bend_in", "bend_out", "blink", "yawn", "turn_in", "turn_out", "nod", "fail" })
                    model.GetComponent<Animation>().AddClip(new AnimationClip(), clip);
            Add(GameObject.FindWithTag("Player"), "CYVATRA.Multiplayer.GhostRecorder"); // on the player's dolphin, whose position it records

            // The intro dialog and the menus go beside the FreeShow ones; the menu manager then sets
            // itself up again, as it would with them in the scene from the start.
            MenuManager menuManager = MenuManager.Instance;
            Transform managerTransform = menuManager.transform;
            GameObject intro = Child(managerTransform.parent, "MultiplayerIntroDialog");
            intro.SetActive(false);
            Add(intro, "CYVATRA.Multiplayer.UI.MultiplayerIntroDialog");
            Transform introAnimator = intro.transform.Find("animator");
            if (introAnimator != null) introAnimator.gameObject.AddComponent<IntroAnimation>();
            for (int i = 0; i < Menus.GetLength(0); i++)
            {
                GameObject menu = Child(managerTransform, Menus[i, 0]);
                menu.SetActive(false);
                Component component = Add(menu, Menus[i, 1]);
                // The result screen's proceed and retry buttons.
                if (component != null && Menus[i, 0] == "MultiplayerComplete")
                {
                    Set(component, "proceedButtons", new[] { Child(menu.transform, "proceedButton") });
                    Set(component, "retryButtons", new[] { Child(menu.transform, "retryButton") });
                    // It slides in: its code fills the scores before the transition's end starts their count-up.
                    menu.AddComponent<PositionTransition>();
                }
            }
            FieldInfo dialogsField = typeof(MenuManager).GetField("modalDialogs", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            List<GameObject> dialogs = new List<GameObject>((GameObject[])dialogsField.GetValue(menuManager) ?? new GameObject[0]) { intro };
            dialogsField.SetValue(menuManager, dialogs.ToArray());
            typeof(MenuManager).GetMethod("OnAwake", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(menuManager, null);
        }

        /// <summary>
        /// Plays the part of the intro dialog's animator controller: each time the dialog is shown, the
        /// players slide in and after the intro's length the animator is in its "Done" state.
        /// </summary>
        private class IntroAnimation : MonoBehaviour
        {
            private const float Length = 2f;
            private float shownAt;

            private void OnEnable()
            {
                GetComponent<Animator>().Play("Start");
                shownAt = Time.time;
            }

            private void Update()
            {
                Animator animator = GetComponent<Animator>();
                if (Time.time - shownAt >= Length && !animator.GetCurrentAnimatorStateInfo(0).IsName("Done")) animator.Play("Done");
            }
        }

        private static Component Add(GameObject go, string typeName)
        {
            Type type = GameType(typeName);
            Component existing = go.GetComponent(type);
            if (existing != null) return existing;
            Component component = go.AddComponent(type);
            Blanks.Fill(component, GameParts.All);
            return component;
        }

    }
}
