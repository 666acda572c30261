/*
 * Plays the game's real worlds and levels from the main menu onward, clicking the buttons a player
 * would and stepping the engine in 0.1 s frames until each expected menu or scene appears.
 * InMainMenu gives each test an empty data folder, a reset engine and a loaded MainMenu scene. The
 * helpers then chain world selection, level selection and starting a level up to its HUD.
 * FinishWith ends a show with a chosen satisfaction, and the tests check stars, tries, coins,
 * unlocks, coin mode's cooldown and the remove-ads purchase path.
 */
using System;
using System.IO;
using System.Linq;
using CYVATRA;
using CYVATRA.Ads;
using CYVATRA.CoinMode;
using CYVATRA.Level;
using CYVATRA.Level.UI;
using CYVATRA.Platform.IAP;
using CYVATRA.Score;
using CYVATRA.Show;
using CYVATRA.UI.World;
using CYVATRA.World;
using elbeRo.UI.Window;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // Worlds and levels of src/Resources played as the program joins them: world selection, level
    // selection, the FreeShow scene's show, the level-complete screen and what is saved.
    public class LevelTests
    {
        /// <summary>
        /// Every frame is stepped as 0.1 s of game time, so RunUntil's limit of 900 steps allows 90
        /// seconds.
        /// </summary>
        private const float FrameTime = 0.1f;

        // A fresh program on an empty data folder, in the main menu.
        private static void InMainMenu(Action test)
        {
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                SceneManager.SceneBuilder = Host.Scenes.Build;
                // InitializeGame runs before the scene is loaded, and the test starts only once
                // the MainMenu menu is current, plus ten more frames.
                Host.MainMenuScene.InitializeGame();
                SceneManager.LoadScene("MainMenu");
                RunUntil(() => MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == "MainMenu", "the main menu");
                EngineLoop.Run(10, FrameTime);
                test();
            });
        }

        private static void RunUntil(Func<bool> done, string what)
        {
            // done is checked before each step and once more for the assertion, so a condition
            // that is already true costs no frames, and the failure message names what was not
            // reached.
            for (int i = 0; i < 900 && !done(); i++) EngineLoop.Step(FrameTime);
            Assert.True(done(), "not reached: " + what);
        }

        private static bool InMenu(string name)
        {
            // The first check is Unity's implicit bool test, which is false for a null or
            // destroyed object instead of throwing.
            return MenuManager.Instance && MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == name;
        }

        private static void Click(Component item)
        {
            EngineInput.Click(item.gameObject);
            // Three frames after the click let the menu react before the caller checks anything.
            EngineLoop.Run(3, FrameTime);
        }

        private static RegularLevelData Level(string name)
        {
            // Levels load by name from Resources/Levels, and the tests compare these objects with
            // Assert.Same and read their WonStars, NumTries and unlock flags after play.
            return Resources.Load<RegularLevelData>("Levels/" + name);
        }

        // From the main menu's start button to the world grid.
        private static void OpenWorldSelection()
        {
            EngineInput.Click(MenuManager.Instance.CurrentMenu.transform.Find("startButton").gameObject);
            // The wait needs at least one LevelWorldItem built, not only the WorldSelection menu
            // being current.
            RunUntil(() => InMenu("WorldSelection") && UnityEngine.Object.FindObjectOfType<LevelWorldItem>() != null, "the world selection");
        }

        private static LevelWorldItem WorldItem(string world)
        {
            // Returns null if no world item for that world name is present.
            return Array.Find(UnityEngine.Object.FindObjectsOfType<LevelWorldItem>(), i => i.World.name == world);
        }

        // From the main menu to the first world's level grid.
        private static void OpenLevelSelect()
        {
            OpenWorldSelection();
            Click(WorldItem("World1"));
            RunUntil(() => InMenu("LevelSelect"), "the level selection");
        }

        // Starts the level from its grid item and plays its show up to the HUD.
        private static void StartFromGrid(RegularLevelData level)
        {
            UILevelSelectionGrid grid = UnityEngine.Object.FindObjectOfType<UILevelSelectionGrid>();
            Click(grid.GetItem(level));
            // The implicit bool test on CurrentLevelController waits until a live controller
            // exists.
            RunUntil(() => InMenu("HUD") && LevelManager.CurrentLevelController, "the show's HUD");
        }

        // Ends the show as the developer console's "Finish Level" does, with that satisfaction.
        private static void FinishWith(int satisfaction)
        {
            // Satisfaction is set on the audience before FinishShow, so the result and its stars
            // come from this value.
            Audience.Instance.Satisfaction = satisfaction;
            ShowRuntimeManager.CurrentShowRuntime.FinishShow();
            RunUntil(() => InMenu("LevelComplete"), "the level-complete screen");
        }

        [Fact]
        public void ALevelChosenInWorldSelectionIsPlayedToTheLevelCompleteScreen()
        {
            InMainMenu(() =>
            {
                RegularLevelData level = Level("Level2");
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);
                OpenLevelSelect();
                StartFromGrid(level);
                Assert.Equal("FreeShow", SceneManager.GetActiveScene().name);

                // Satisfaction 80 earns two of the three stars, as the assertions below show.
                FinishWith(80);
                // The screen's bar counts the satisfaction up and lights the stars it reaches.
                Transform shownStars = MenuManager.Instance.CurrentMenu.transform.Find("FinishScreenBar/Stars/Enabled");
                RunUntil(() => shownStars.Find("Star2").gameObject.activeSelf, "two stars on the level-complete screen");
                Assert.False(shownStars.Find("Star3").gameObject.activeSelf);

                PlayableLevelResult result = LevelManager.CurrentLevelResult;
                Assert.Same(level, result.Level);
                Assert.True(result.Succeeded);
                // NewStars, WonStars and NumTries show the first successful try saved with two
                // stars.
                Assert.Equal(2, result.NewStars);
                Assert.Equal(2, level.WonStars);
                Assert.Equal(1, level.NumTries);
                // Stars 1 and 2 pay 50 and 100 coins on top of the show score.
                Assert.Equal(coins + result.Score, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.True(result.Score >= 150);
                // Succeeding only marks Level3 as pending, and it becomes unlocked later in the
                // level grid.
                Assert.True(Level("Level3").IsPendingUnlock);

                // Proceeding goes back to the main menu scene, where the level grid plays the pending unlock.
                Click(MenuManager.Instance.CurrentMenu.transform.Find("proceedButton"));
                RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && InMenu("DressUpMenu"), "the dress-up menu after the level");
                // The level-select menu is activated directly from the dress-up menu, so its grid
                // can carry out the pending unlock.
                MenuManager.Instance.ActivateMenu("LevelSelect");
                RunUntil(() => Level("Level3").IsUnlocked && !Level("Level3").IsPendingUnlock, "the next level unlocked");
            });
        }

        // A swipe from the dolphin, as on the screen, towards the active trick and up.
        private static void JumpAtTheTrick()
        {
            // Waits for an active Objective, then lets ten more frames pass before reading
            // positions.
            RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<CYVATRA.Show.Tricks.Objective>(), o => o.IsActive), "a trick to do");
            EngineLoop.Run(10, FrameTime);
            Vector3 dolphin = CYVATRA.Game.Dolphin.Dolphin.Instance.CachedTransform.position;
            Vector3 trick = Array.Find(UnityEngine.Object.FindObjectsOfType<CYVATRA.Show.Tricks.Objective>(), o => o.IsActive).transform.position;
            Vector2 from = Camera.main.WorldToScreenPoint(dolphin);
            // The swipe goes 100 pixels towards the trick's side and 200 up, so a trick at x 6
            // with the dolphin at x 0 gives a swipe to the right.
            Host.Program.Finger(from, from + new Vector2(trick.x > dolphin.x ? 100f : -100f, 200f), 6);
        }

        [Fact]
        public void ALevelIsPlayedByTouchWithItsTricksScoredInACombo()
        {
            InMainMenu(() =>
            {
                OpenLevelSelect();
                StartFromGrid(Level("Level2"));
                ScoreData score = LocalPlayer.CurrentPlayerData.ScoreData;
                // Trickset1's two hoops in one jump, then Trickset2's hoop.
                JumpAtTheTrick();
                // HighestCombo reaching 2 shows that both hoops of the first trickset were scored
                // in a single jump.
                RunUntil(() => score.HighestCombo == 2, "two tricks in a combo");
                JumpAtTheTrick();
                RunUntil(() => InMenu("LevelComplete"), "the level-complete screen");
                // The score has to exceed 20 + 20 + 30 = 70, since the check is strict.
                Assert.True(score.CurrentScore > 20 + 20 + 30);
                Transform shownStars = MenuManager.Instance.CurrentMenu.transform.Find("FinishScreenBar/Stars/Enabled");
                RunUntil(() => shownStars.Find("Star1").gameObject.activeSelf, "a star on the level-complete screen");
            });
        }

        [Fact]
        public void TheDressUpMenuOpenedAfterALevelListsEveryItemAndGoesBackToTheMainMenu()
        {
            InMainMenu(() =>
            {
                OpenLevelSelect();
                StartFromGrid(Level("Level2"));
                FinishWith(80);

                Click(MenuManager.Instance.CurrentMenu.transform.Find("proceedButton"));
                RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && InMenu("DressUpMenu"), "the dress-up menu after the level");
                Transform items = MenuManager.Instance.CurrentMenu.transform.Find("itemContainer");
                // The dress-up menu's itemContainer must hold exactly these five items, in this
                // order.
                Assert.Equal(new[] { "Hat_Cap", "Hat_Crown", "Trail_Bubbles", "Trail_Stars", "Fun_Glasses" }, Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).name));
                Click(MenuManager.Instance.CurrentMenu.transform.Find("backButton"));
                // Waits for MainMenu to be both current and active, not only current.
                RunUntil(() => InMenu("MainMenu") && MenuManager.Instance.CurrentMenu.IsActive, "the main menu");
            });
        }

        [Fact]
        public void ALevelFinishedUnderHalfSatisfactionUnlocksNothing()
        {
            InMainMenu(() =>
            {
                OpenLevelSelect();
                StartFromGrid(Level("Level2"));

                // A satisfaction of 49 fails the level, so no stars are saved and Level3 is
                // neither pending nor unlocked.
                FinishWith(49);

                Assert.False(LevelManager.CurrentLevelResult.Succeeded);
                Assert.Equal(0, Level("Level2").WonStars);
                Assert.False(Level("Level3").IsPendingUnlock);
                Assert.False(Level("Level3").IsUnlocked);
            });
        }

        [Fact]
        public void ABetterResultRaisesTheStarsAndAWorseOneKeepsThem()
        {
            InMainMenu(() =>
            {
                RegularLevelData level = Level("Level2");
                // Two results are saved without playing, the second with 1 where the first had 3.
                // WonStars stays at 3, and NumTries counts both saves.
                new RegularLevelResult(level, 0, 3, true).SaveScore();
                new RegularLevelResult(level, 0, 1, true).SaveScore();

                Assert.Equal(3, level.WonStars);
                Assert.Equal(2, level.NumTries);
            });
        }

        [Fact]
        public void AWorldWithAStarOnEveryLevelPendsTheUnlockOfTheNextWorld()
        {
            InMainMenu(() =>
            {
                LevelWorld first = Resources.Load<LevelWorld>("Worlds/World1");
                LevelWorld next = Resources.Load<LevelWorld>("Worlds/World2");
                // Every World1 level except the last gets a result, which is not yet enough to set
                // World2 pending; the last level's result then does it.
                for (int i = 0; i < first.LevelDataList.Count - 1; i++)
                    new RegularLevelResult((RegularLevelData)first.LevelDataList[i], 0, 1, true).SaveScore();
                // The world check is run explicitly after each round of saves.
                WorldManager.CheckAllWorldUnlocks();
                Assert.False(next.IsPendingUnlock);

                new RegularLevelResult((RegularLevelData)first.LastLevel, 0, 1, true).SaveScore();
                WorldManager.CheckAllWorldUnlocks();
                Assert.True(next.IsPendingUnlock);
            });
        }

        [Fact]
        public void UnlockingAWorldWithTooFewCoinsOpensTheMoreCoinsMenu()
        {
            InMainMenu(() =>
            {
                OpenWorldSelection();
                LevelWorldItem item = WorldItem("World2");
                // The test first asserts that a fresh player cannot afford World2, which the rest
                // of the test depends on.
                Assert.True(LocalPlayer.GetCredits(MoneyType.Coin) < item.World.CoinPrice);

                Click(item);
                // Twenty more frames let the unlock attempt end in the more-coins menu.
                EngineLoop.Run(20, FrameTime);

                Assert.False(item.World.IsUnlocked);
                Assert.False(item.World.IsPendingUnlock);
                // The expected menu name comes from UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu
                // rather than from a fixed string.
                Assert.Equal(CYVATRA.UI.Menu.UIPurchaseCreditsButtonOffer.GetMoreCoinsMenu(), MenuManager.Instance.CurrentMenu.name);
            });
        }

        [Fact]
        public void QuittingFromThePauseMenuReturnsToTheLevelSelection()
        {
            InMainMenu(() =>
            {
                RegularLevelData level = Level("Level2");
                OpenLevelSelect();
                StartFromGrid(level);

                Click(MenuManager.Instance.CurrentMenu.transform.Find("pauseButton"));
                RunUntil(() => InMenu("PauseMenu"), "the pause menu");
                Click(MenuManager.Instance.CurrentMenu.transform.Find("mainMenuButton"));
                RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && InMenu("LevelSelect"), "the level selection");

                // Quitting leaves no live level controller and records no try, since the show was
                // never finished.
                Assert.False(LevelManager.CurrentLevelController);
                Assert.Equal(0, level.NumTries);
            });
        }

        [Fact]
        public void SkippingALevelForCoinsUnlocksTheNextOneBackInTheLevelSelection()
        {
            InMainMenu(() =>
            {
                LocalPlayer.AddCredits(2500);
                // coins is read after the 2500 are added, so coins - 2500 at the end is the
                // balance the test started with.
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);
                OpenLevelSelect();
                StartFromGrid(Level("Level2"));

                Click(MenuManager.Instance.CurrentMenu.transform.Find("skipLevelButton"));
                RunUntil(() => InMenu("SkipLevel"), "the skip-level menu");
                Click(MenuManager.Instance.CurrentMenu.transform.Find("acceptButton"));
                RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && InMenu("LevelSelect"), "the level selection");
                // The unlock is waited for on its own, after the level selection is current.
                RunUntil(() => Level("Level3").IsUnlocked, "the next level unlocked");

                Assert.Equal(coins - 2500, LocalPlayer.GetCredits(MoneyType.Coin));
            });
        }

        [Fact]
        public void RetryOnTheLevelCompleteScreenPlaysTheLevelAgain()
        {
            InMainMenu(() =>
            {
                RegularLevelData level = Level("Level2");
                OpenLevelSelect();
                StartFromGrid(level);
                FinishWith(60);
                // The finished controller is kept so that the wait below can tell the restarted
                // show's new controller apart from it.
                PlayableLevelController finished = LevelManager.CurrentLevelController;

                Click(MenuManager.Instance.CurrentMenu.transform.Find("retryButton"));
                RunUntil(() => InMenu("HUD") && LevelManager.CurrentLevelController && LevelManager.CurrentLevelController != finished, "the restarted show");

                Assert.Equal("FreeShow", SceneManager.GetActiveScene().name);
                Assert.Same(level, LevelManager.CurrentLevelController.Level);

                // The restarted show's controller is released too when the player quits it.
                Click(MenuManager.Instance.CurrentMenu.transform.Find("pauseButton"));
                RunUntil(() => InMenu("PauseMenu"), "the pause menu");
                Click(MenuManager.Instance.CurrentMenu.transform.Find("mainMenuButton"));
                RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && InMenu("LevelSelect"), "the level selection");
                Assert.False(LevelManager.CurrentLevelController);
            });
        }

        [Fact]
        public void CoinModePaysItsScoreAsCoinsThenRefusesDuringItsCooldown()
        {
            InMainMenu(() =>
            {
                CoinModeLevelData coinLevel = Resources.Load<CoinModeLevelData>("Levels/CoinLevel1");
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);

                OpenWorldSelection();
                // The coin world item starts the coin level directly, without going through a
                // level grid.
                Click(UnityEngine.Object.FindObjectOfType<CYVATRA.CoinMode.UI.CoinWorldItem>());
                RunUntil(() => InMenu("HUD") && LevelManager.CurrentLevelController, "the coin level's HUD");
                Assert.Same(coinLevel, LevelManager.CurrentLevelController.Level);
                FinishWith(80);

                Assert.IsType<CoinModeLevelResult>(LevelManager.CurrentLevelResult);
                Assert.Equal(coins + LevelManager.CurrentLevelResult.Score, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.Equal(0, CoinMode.LastPlayedCoinLevel);
                // After a finished coin level, coin mode is unavailable until its cooldown ends.
                Assert.False(CoinMode.IsCoinModeAvailable);

                // started stays null until the callback runs, and Assert.False fails on null as
                // well, so a callback that never came also fails the test.
                bool? started = null;
                CoinMode.TryStartCoinMode(success => started = success);
                EngineLoop.Run(5, FrameTime);
                // The refused start reports false and leaves LastPlayedCoinLevel unchanged.
                Assert.False(started);
                Assert.Equal(0, CoinMode.LastPlayedCoinLevel);
            });
        }

        [Fact]
        public void RemoveAdsOnTheLevelCompleteScreenAsksTheUnpaidStoreAndAdsStayOn()
        {
            InMainMenu(() =>
            {
                OpenLevelSelect();
                StartFromGrid(Level("Level2"));
                FinishWith(80);
                GameObject removeAds = MenuManager.Instance.CurrentMenu.transform.Find("removeAdsButton").gameObject;
                // The remove-ads button starts hidden on the level-complete screen.
                Assert.False(removeAds.activeSelf);

                // Any purchase answer (here the unpaid store's cancel) shows the button while ads are on.
                IAPManager.Instance.PurchaseItem("coins_small");
                EngineLoop.Run(3, FrameTime);
                Assert.True(removeAds.activeSelf);

                string asked = null;
                // paid starts as true, so the assertion below proves that the callback reported a
                // failed purchase.
                bool paid = true;
                Action<bool, string, bool> finished = (success, sku, restored) => { asked = sku; paid = success; };
                // The handler is attached only around the click, so it sees just this purchase and
                // does not stay on the shared IAPManager.
                IAPManager.Instance.OnPurchaseFinished += finished;
                Click(removeAds.transform);
                IAPManager.Instance.OnPurchaseFinished -= finished;

                Assert.Equal("remove_ads", asked);
                Assert.False(paid);
                // With the purchase unpaid, ads stay enabled and the button stays visible.
                Assert.False(AdsManager.AllAdsDisabled);
                Assert.True(removeAds.activeSelf);
            });
        }
    }
}
