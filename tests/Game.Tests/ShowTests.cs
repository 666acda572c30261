/*
 * Runs levels and tutorials through the game's show and tutorial runtimes in the FreeShow scene,
 * stepping the engine at a fixed frame time. InFreeShow sets up a fresh program with the scene
 * loaded. StartLevel starts a level and runs frames until its first trickset. FinishTrickset marks
 * the current trickset's objectives as done. RunUntil steps frames until a condition holds, and if
 * it never does, it fails and reports the show state and the current menu. The tests check the
 * order of show states, cancelling, pausing, a shop trip from a power-up offer and the swipe
 * tutorial.
 */
using System;
using System.IO;
using CYVATRA.Level;
using CYVATRA.Show;
using CYVATRA.Show.States;
using CYVATRA.Tutorial;
using CYVATRA.Tutorial.UI;
using elbeRo.UI.Window;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The show and tutorial graphs of src/Resources run by the game's runtimes in the FreeShow scene.
    public class ShowTests
    {
        /// <summary>
        /// Seconds per stepped frame, so 10 frames make one second of game time.
        /// </summary>
        private const float FrameTime = 0.1f;

        // A fresh program on an empty data folder with the FreeShow scene loaded.
        private static void InFreeShow(Action test)
        {
            WithNewDataFolder(() =>
            {
                try
                {
                    TestData.ResetEngine();
                    SceneManager.SceneBuilder = Host.Scenes.Build;
                    Host.MainMenuScene.InitializeGame();
                    SceneManager.LoadScene("FreeShow");
                    EngineLoop.Run(2, FrameTime);
                    test();
                }
                finally
                {
                    // Unpausing in finally means that a test which paused the game, or failed
                    // while it was paused, never leaves it paused for later tests.
                    CYVATRAGame.Paused = false;
                }
            });
        }

        private static void RunUntil(Func<bool> done, string what)
        {
            // Steps at most 900 frames, which is 90 seconds of game time at 0.1 s, and stops early
            // once the condition holds.
            for (int i = 0; i < 900 && !done(); i++) EngineLoop.Step(FrameTime);
            ShowRuntime show = ShowRuntimeManager.CurrentShowRuntime;
            // The failure message names the goal, the show's current state and the current menu,
            // to show where the run stopped.
            Assert.True(done(), "not reached: " + what + " (show state " + StateOf(show) + ", menu " + MenuManager.Instance.CurrentMenu + ")");
        }

        private static string StateOf(ShowRuntime show)
        {
            // Returns null when there is no show or it has no state yet, so name comparisons just
            // stay false.
            return show != null && show.State != null ? show.State.UniqueName : null;
        }

        // Starts the level as its level item does and plays the intro (scene load, set-up, start
        // popup) up to its first trickset.
        private static ShowRuntime StartLevel(string level)
        {
            // The runtime is read right after StartLevel, so the level has already created its
            // show when RunUntil starts watching it.
            LevelManager.StartLevel(Resources.Load<PlayableLevelData>(level));
            ShowRuntime show = ShowRuntimeManager.CurrentShowRuntime;
            RunUntil(() => StateOf(show) == "Trickset", "the first trickset");
            return show;
        }

        // What the developer console's "Finish Current Trickset" does.
        private static void FinishTrickset()
        {
            // Marking the objective collection complete lets the trickset state end on a later
            // frame while the game is running.
            LevelManager.CurrentLevelController.CurrentTricksetRuntime.ObjectiveCollection.IsCompleted = true;
        }

        [Fact]
        public void RegularShowRunsThroughEachTricksetToTheFinishMenu()
        {
            InFreeShow(() =>
            {
                // In Level2, trickset 0 leads to trickset 1, and finishing trickset 1 leads to the
                // finish.
                ShowRuntime show = StartLevel("Levels/Level2");
                int finished = 0;
                show.OnFinished += s => finished++;
                var states = new System.Collections.Generic.List<string>();
                // Records every state entered from here on, for comparison with the expected list
                // below.
                show.OnStateEnter += (r, state, last) => states.Add(state.UniqueName);
                Assert.Equal(0, show.LevelController.CurrentTricksetIndex);

                FinishTrickset();
                RunUntil(() => StateOf(show) == "Trickset" && show.LevelController.CurrentTricksetIndex == 1, "the second trickset");

                FinishTrickset();
                RunUntil(() => show.State is FinishState && MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == "LevelComplete", "the finish menu");
                // OnFinished fires exactly once, and a level result has been set.
                Assert.Equal(1, finished);
                Assert.NotNull(LevelManager.CurrentLevelResult);
                // A quickly done trickset with another to come earns bonus fish; after the last one the show ends.
                Assert.Equal(new[] { "Audience", "BonusFish", "Clear", "SpawnTrickset", "Trickset", "Audience", "Clear", "Finish" }, states);
            });
        }

        [Fact]
        public void APowerUpOffersShopTripEndsInTheShowOnItsHUD()
        {
            InFreeShow(() =>
            {
                LevelManager.StartLevel(Resources.Load<PlayableLevelData>("Levels/Level3"));
                ShowRuntime show = ShowRuntimeManager.CurrentShowRuntime;
                // Level3 brings up the power-up offer. Its shop button is found by its path under
                // the UI root.
                RunUntil(() => CYVATRA.UI.Dialogues.PowerUpDialogue.Instance.IsActive, "the power-up offer");
                GameObject.Find("UI Root/PowerUpDialogue/shopButton").SendMessage("OnClick");
                RunUntil(() => MenuManager.Instance.CurrentMenu.name == "Shop", "the shop");
                // The start popup comes up while the shop is open; the show then starts on its HUD.
                RunUntil(() => StateOf(show) == "Trickset", "the first trickset");
                // Ten more frames let the menu switch settle on the HUD.
                EngineLoop.Run(10, FrameTime);
                Assert.Equal("HUD", MenuManager.Instance.CurrentMenu.name);
            });
        }

        [Fact]
        public void TricksetIsLeftOnlyOnceItsObjectivesAreDoneAndTheGameRuns()
        {
            InFreeShow(() =>
            {
                ShowRuntime show = StartLevel("Levels/Level2");
                EngineLoop.Run(5, FrameTime);
                Assert.Equal("Trickset", StateOf(show));

                // While the game is paused, even a completed trickset stays in its state. One
                // unpaused frame then moves the show on to Audience.
                CYVATRAGame.Paused = true;
                FinishTrickset();
                EngineLoop.Run(5, FrameTime);
                Assert.Equal("Trickset", StateOf(show));

                CYVATRAGame.Paused = false;
                EngineLoop.Step(FrameTime);
                Assert.Equal("Audience", StateOf(show));
            });
        }

        [Fact]
        public void QuittingCancelsTheShowClearsTheTricksetThenStopsIt()
        {
            InFreeShow(() =>
            {
                ShowRuntime show = StartLevel("Levels/Level2");
                Transform trickset = show.LevelController.CurrentTricksetRuntime.TricksetRoot;
                int cancelled = 0, stopped = 0;
                show.OnCanceled += s => cancelled++;
                ShowRuntimeManager.OnShowStopped += s => stopped++;

                LevelManager.CancelLevel();
                // OnCanceled fires at once, during CancelLevel. The stop comes on a later frame,
                // which RunUntil waits for.
                Assert.Equal(1, cancelled);
                RunUntil(() => stopped == 1, "the stopped show");
                // A second: the main menu it goes back to gets its store connection answered before the next test.
                EngineLoop.Run(30, FrameTime);

                Assert.Null(ShowRuntimeManager.CurrentShowRuntime);
                Assert.Null(LevelManager.CurrentLevelController);
                // == null uses Unity's overloaded equality, which is true once the trickset object
                // has been destroyed.
                Assert.True(trickset == null);
            });
        }

        [Fact]
        public void TutorialLevelTeachesTheSwipeUntilItsTricksetIsDone()
        {
            InFreeShow(() =>
            {
                string stopped = null;
                // Keeps the id of whichever tutorial stops.
                TutorialRuntimeManager.OnTutorialStopped += t => stopped = t.TutorialSettings.Id;
                ShowRuntime show = StartLevel("Levels/Tutorial1");
                TutorialRuntime tutorial = TutorialRuntimeManager.CurrentTutorialRuntime;
                Assert.Equal("tutorial-swipe", tutorial.TutorialSettings.Id);
                RunUntil(() => tutorial.State.UniqueName == "Swipe", "the swipe step");
                EngineLoop.Run(30, FrameTime);

                // The swipe must pass the trick's two gesture points in order: the wrong way round the dolphin stays.
                Vector2 from = Camera.main.WorldToScreenPoint(GameObject.Find("SwipeStart").transform.position);
                Vector2 to = Camera.main.WorldToScreenPoint(GameObject.Find("SwipeEnd").transform.position);
                // Extends the stroke by 30 percent of its length past each end, e.g. a 100-pixel
                // gap gives a 160-pixel stroke.
                Vector2 beyond = (to - from) * 0.3f;
                // This first stroke runs from the end point back to the start, so the dolphin
                // stays and the show remains in its trickset.
                Host.Program.Finger(to + beyond, from - beyond, 6);
                EngineLoop.Run(20, FrameTime);
                Assert.Equal("Trickset", StateOf(show));
                // The stroke in the right order completes the trickset. The tutorial then stops
                // and its finger hint is hidden.
                Host.Program.Finger(from - beyond, to + beyond, 6);
                RunUntil(() => show.State is FinishState, "the end of the tutorial show");
                Assert.Equal("tutorial-swipe", stopped);
                Assert.Null(TutorialRuntimeManager.CurrentTutorialRuntime);
                Assert.False(UITutorialFinger.Instance.gameObject.activeSelf);
            });
        }

        [Fact]
        public void ATricksetsClockStopsWhileTheGameIsPaused()
        {
            InFreeShow(() =>
            {
                // A standalone objective collection, activated at time 0, measures audience time
                // outside any show.
                CYVATRA.Show.Tricks.ObjectiveCollection objectives = new CYVATRA.Show.Tricks.ObjectiveCollection();
                objectives.Activate(0f);
                EngineLoop.Run(20, FrameTime);
                CYVATRAGame.Paused = true;
                EngineLoop.Run(300, FrameTime);
                CYVATRAGame.Paused = false;
                EngineLoop.Run(10, FrameTime);
                // The 20 running frames plus 10 after unpausing make 3 seconds at 0.1 s. The 300
                // paused frames add nothing, hence the range 2.9 to 3.1.
                Assert.InRange(objectives.GetAudienceTime(true), 2.9f, 3.1f);
            });
        }

        [Fact]
        public void SwipeTutorialShowsTheSwipeThenRestsUntilCancelled()
        {
            InFreeShow(() =>
            {
                // Starts the swipe tutorial on its own, with no level. It begins in Start with the
                // finger hint shown.
                TutorialRuntime runtime = TutorialRuntimeManager.StartTutorial(Resources.Load<TutorialSettings>("Tutorials/Swipe/Tutorial"));
                Assert.Equal("Start", runtime.State.UniqueName);
                Assert.True(UITutorialFinger.Instance.gameObject.activeSelf);

                RunUntil(() => runtime.State.UniqueName == "Swipe", "the swipe step");
                EngineLoop.Run(10, FrameTime);
                Assert.Equal("Swipe", runtime.State.UniqueName);

                // Cancelling moves the tutorial from Swipe, where it otherwise stays, to Cancel,
                // and hides the finger.
                runtime.CancelTutorial();
                EngineLoop.Run(10, FrameTime);
                Assert.Equal("Cancel", runtime.State.UniqueName);
                Assert.False(UITutorialFinger.Instance.gameObject.activeSelf);
            });
        }
    }
}
