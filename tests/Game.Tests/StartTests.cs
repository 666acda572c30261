/*
 * Drives the whole game through a scripted frame loop, clicks, IMGUI presses and console lines,
 * and checks what the game's managers, the prefs store and the files in the persistent data path
 * report afterwards. Each test runs inside WithNewDataFolder, so its saved data begins empty, and
 * calls StartProgram to reach the main menu. A second StartProgram in the same folder reloads the
 * prefs from disk, which is how the tests check that a change persists. Press steps through the
 * developer console's buttons in order, and TypeLine hands it a command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CYVATRA;
using CYVATRA.DebugConsole;
using CYVATRA.Game.Costumes;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.Game.DressUp;
using CYVATRA.Game.Missions;
using CYVATRA.GameLogic;
using CYVATRA.Events.Level;
using CYVATRA.Level;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Platform.PushNotifications.Components;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Shop;
using CYVATRA.Show;
using elbeRo.EventSystems;
using elbeRo.Platform;
using elbeRo.UI.Window;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The start as the host plays it: the boot scene up to the main menu, and commands typed into
    // the developer console.
    public class StartTests
    {
        /// <summary>
        /// Each simulated frame advances by this step, so Run(30, FrameTime) covers one second of
        /// game time and Run(150, FrameTime) covers five.
        /// </summary>
        private const float FrameTime = 1f / 30f;


        // Starts the program as the host does (saved data read again) and runs its first second.
        private static void StartProgram()
        {
            // This must come first: objects and cached worlds left from an earlier start in the
            // same test would otherwise survive into the new one.
            TestData.ResetEngine();
            // Prefs are read again from the file, so only values that earlier code wrote to disk
            // are seen, as on a real relaunch.
            PlayerPrefs.Reload();
            // LoadScene builds its scenes through this delegate, so it must be set before the load
            // below.
            SceneManager.SceneBuilder = Host.Scenes.Build;
            Host.MainMenuScene.InitializeGame();
            SceneManager.LoadScene("MainMenu");
            // One second of frames lets the boot scene hand on to the main menu before any test
            // looks at it.
            EngineLoop.Run(30, FrameTime);
        }

        private static void TypeLine(string line)
        {
            // No frames run after the line, so an effect checked right after a TypeLine call must
            // happen while the line is handled.
            Host.Program.TypeLine(line);
        }

        // Presses IMGUI buttons one after the other, as the host's "press <label>" does.
        private static void Press(params string[] labels)
        {
            // Order matters: each later label is usually a button drawn only after the earlier
            // press, such as a tab that appears once the console is open.
            foreach (string label in labels)
            {
                // The press is queued, and three frames give OnGUI the chance to take it.
                EngineInput.Press(label);
                EngineLoop.Run(3, FrameTime);
                // The test fails if the press is still pending, which is the case when no drawn
                // button took that label.
                Assert.DoesNotContain(label, EngineInput.PendingPresses);
            }
        }

        [Fact]
        public void TheSplashScreenHandsOnToTheMainMenu()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();

                // After one second of frames, the current menu must be the main menu and it must
                // be active.
                Menu current = MenuManager.Instance.CurrentMenu;
                Assert.Equal("MainMenu", current.name);
                Assert.True(current.IsActive);
                // Cleared when UIMainMenu.Activate has completed.
                Assert.False(PlayerPrefsManager.GetBool("FirstAppStart", true));
            });
        }

        [Fact]
        public void OnAChestDayTheDailyBonusIsPaidOnceThoughTheDialogIsClosedWhileTheChestOpens()
        {
            WithNewDataFolder(() =>
            {
                // Yesterday was day 9 of the row: today is day 10, a chest day paying 3,000.
                PlayerPrefsManager.SetInt(RewardManager.DayKey, 9);
                // Both keys are written before StartProgram, because StartProgram reloads prefs
                // from disk before the dialog is shown.
                PlayerPrefsManager.SetDateTime(RewardManager.LastLoginKey, DateTime.Today.AddDays(-1));
                StartProgram();

                // The dialog is closed ten frames after Collect, while the chest is still opening.
                EngineInput.Click(GameObject.Find("UI Root/DailyLoginBonusDialogue/collectButton"));
                EngineLoop.Run(10, FrameTime);
                EngineInput.Click(GameObject.Find("UI Root/DailyLoginBonusDialogue/closeButton"));
                // Five seconds of frames let any payout that is still pending finish. An exact
                // 3000 on a fresh folder shows the bonus was paid once, not zero times or twice.
                EngineLoop.Run(150, FrameTime);

                Assert.Equal(3000, LocalPlayer.GetCredits(MoneyType.Coin));
            });
        }

        [Fact]
        public void RosebudAddsCoinsThatAreStillThereAfterARestart()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);

                // No frames run before the restart, and the restart reloads prefs from the file.
                // This means rosebud must have saved the coins to disk while the line was handled.
                TypeLine("rosebud");
                StartProgram();

                Assert.Equal(coins + 1000, LocalPlayer.GetCredits(MoneyType.Coin));
            });
        }

        [Fact]
        public void AnUnknownCommandChangesNothing()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                string prefsFile = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                // The snapshot is null when no file exists, so the comparison below also shows
                // that the command did not create the file.
                string saved = File.Exists(prefsFile) ? File.ReadAllText(prefsFile) : null;
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);

                // The command differs from rosebud only by a trailing letter and an argument, so
                // it must not be taken as rosebud.
                TypeLine("rosebuds 1000");

                Assert.Equal(saved, File.Exists(prefsFile) ? File.ReadAllText(prefsFile) : null);
                Assert.Equal(coins, LocalPlayer.GetCredits(MoneyType.Coin));
                Assert.Equal("MainMenu", MenuManager.Instance.CurrentMenu.name);
            });
        }

        [Fact]
        public void TheMainMenusStartButtonOpensTheWorldSelection()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();

                EngineInput.Click(GameObject.Find("UI Root/MenuManager/MainMenu/startButton"));
                EngineLoop.Run(10, FrameTime);

                // Ten frames after the click, the world selection must be the current menu.
                Assert.Equal("WorldSelection", MenuManager.Instance.CurrentMenu.name);
            });
        }

        [Fact]
        public void TheFacebookButtonOpensNoWebPageWhenTheGameWasLeftForTheApp()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                // The opened URLs are logged to the console with an "[OpenURL]" prefix, so
                // Console.Out is captured to read them.
                TextWriter console = Console.Out;
                var output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    EngineInput.Click(GameObject.Find("UI Root/MenuManager/MainMenu/facebookButton"));
                    EngineLoop.Run(3, FrameTime);
                    EngineLoop.SendApplicationPause(true);
                    EngineLoop.SendApplicationPause(false);
                    // Forty frames, about 1.3 seconds, give a web fallback time to run if it were
                    // going to.
                    EngineLoop.Run(40, FrameTime);
                }
                finally
                {
                    // The console writer is restored in finally, so later tests print normally
                    // even if the click or a frame throws.
                    Console.SetOut(console);
                }
                Assert.Contains("[OpenURL] fb://page/", output.ToString());
                Assert.DoesNotContain("[OpenURL] https://www.facebook.com/", output.ToString());
            });
        }

        [Fact]
        public void TheShopListsThePowerUpsUnderPowersAndThePackAmongTheOutfits()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();

                // The shop is opened straight on its Powers category, without going through the
                // menu buttons.
                CYVATRA.UI.Shop.AbstractShopMenu.ActivateMenuWithCategory(CYVATRA.UI.Shop.ShopCategoryType.Powers);
                EngineLoop.Run(30, FrameTime);

                Menu shop = MenuManager.Instance.CurrentMenu;
                Assert.Equal("Shop", shop.name);
                // Assert.Equal compares the sequences in order, so the two power-ups must appear
                // in this order and must be the only ones listed.
                Assert.Equal(new[] { "Double Jump", "Parachute" },
                    shop.GetComponentsInChildren<ShopPowerItem>().Select(i => i.transform.Find("Name").GetComponent<UILabel>().text));
                // Switching to the outfits category must bring in a pack item among the outfits.
                EngineInput.Click(shop.transform.Find("outfitsButton").gameObject);
                EngineLoop.Run(10, FrameTime);
                UIShopPackItem pack = shop.GetComponentInChildren<UIShopPackItem>();
                Assert.Equal("Pirate & Astronaut Pack", pack.transform.Find("Name").GetComponent<UILabel>().text);
            });
        }

        [Fact]
        public void PlayerprefsDeleteRemovesOnlyTheNamedKey()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                PlayerPrefsManager.SetInt("KeepMe", 1);
                PlayerPrefsManager.SetInt("DeleteMe", 2);

                TypeLine("playerprefs --delete DeleteMe");
                // A delete with no key name must not clear everything: KeepMe has to survive it.
                TypeLine("playerprefs --delete");

                // The key is checked on PlayerPrefs itself, so a default value from the manager
                // cannot hide a key that is still present.
                Assert.False(PlayerPrefs.HasKey("DeleteMe"));
                Assert.Equal(1, PlayerPrefsManager.GetInt("KeepMe"));
            });
        }

        [Fact]
        public void ScreenshotWritesAPngOfTheScreen()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();

                // The size 2 multiplier doubles the screen's dimensions in the saved image.
                TypeLine("screenshot --size 2");
                // The capture is given five frames to be written.
                EngineLoop.Run(5, FrameTime);

                // The folder is new, so exactly one PNG means the command wrote one file.
                string file = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*.png"));
                byte[] png = File.ReadAllBytes(file);
                // These are the first four bytes of the PNG signature. The width read below starts
                // at byte 16, after the 8 signature bytes and the IHDR chunk's 4-byte length and
                // 4-byte type.
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.AsSpan(0, 4).ToArray());
                // IHDR: width and height, big-endian, twice the screen's.
                Assert.Equal(Screen.width * 2, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            });
        }

        [Fact]
        public void TheLogTabCopiesTheSelectedLineWithItsStackTrace()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                // Typing help leaves a "Command: help" line in the log for the Log tab to list.
                TypeLine("help");

                Press(DeveloperConsole.OpenButtonLabel, "Log", "Command: help", "Copy");

                // The copied text is the selected message, then a blank line, then its stack
                // trace.
                Assert.StartsWith("Command: help\n\n", UnityEngine.GUIUtility.systemCopyBuffer);
            });
        }

        [Fact]
        public void ThePlayerTabAddsAMillionCredits()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);

                // The amount comes from the button's label, so the balance must rise by exactly
                // one million.
                Press(DeveloperConsole.OpenButtonLabel, "Player", "Add 1000000 Credits");

                Assert.Equal(coins + 1000000, LocalPlayer.GetCredits(MoneyType.Coin));
            });
        }
        [Fact]
        public void TheAchievementsTabUnlocksAnAchievementThatStaysAfterARestartUntilItIsLocked()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                // The first achievement's id is taken before anything is unlocked, so the checks
                // below concern the same achievement.
                string first = CYVATRAAchievementsManager.Instance.Achievements[0].AchievementsId;

                Press(DeveloperConsole.OpenButtonLabel, "Achievements", "Unlock");
                // The restart between Unlock and the check proves that the unlock was saved, not
                // just held in memory.
                StartProgram();
                Assert.True(CYVATRAAchievementsManager.Instance.HasUnlockedAchievement(first));

                // The console has to be opened again, because the restart reset the engine and its
                // objects.
                Press(DeveloperConsole.OpenButtonLabel, "Achievements", "Lock");
                Assert.False(CYVATRAAchievementsManager.Instance.HasUnlockedAchievement(first));
            });
        }

        [Fact]
        public void TheCostumesTabBuysAllCostumes()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                List<CostumeItem> costumes;
                GameSettings.TryGetList("CostumeShop", out costumes);
                // At least one costume must start locked, or the check after Buy All would prove
                // nothing.
                Assert.Contains(costumes, c => !c.IsUnlocked);

                Press(DeveloperConsole.OpenButtonLabel, "Costumes", "Buy All");

                // The same list instances are checked again, so Buy All must update the items that
                // GameSettings hands out.
                Assert.All(costumes, c => Assert.True(c.IsUnlocked));
            });
        }

        [Fact]
        public void TheLevelTabUnlocksALockedLevel()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                // On a fresh data folder, level 3 is expected to be locked.
                AbstractLevelData level = LevelManager.GetLevel(3);
                Assert.False(level.IsUnlocked);

                // The Level tab is navigated by its labels: the world, then the level's asset
                // name, then the action.
                Press(DeveloperConsole.OpenButtonLabel, "Level", "World1", level.name, "Unlock Level");

                Assert.True(level.IsUnlocked);
            });
        }

        [Fact]
        public void TheGeneralTabUnlocksAllDressUpItemsAndResetsThem()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();

                Press(DeveloperConsole.OpenButtonLabel, "General", "Unlock all Dress Up Items");

                Assert.All(DressUp.GetAllItems(), i => Assert.True(i.IsUnlocked));
                // The console is still open on the General tab, so only the reset button needs
                // pressing.
                Press("Reset Dress Up Items");
                Assert.Equal(new[] { "Trail_Bubbles" }, DressUp.GetOwnedItems().Select(i => i.Id)); // owned from the start
            });
        }

        [Fact]
        public void TheQuestsTabTriggersADailyQuestStep()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                // The goal record is kept as an object and read again after the press, so Trigger
                // must advance this same record.
                DailyQuestRecord quest = LocalPlayer.Instance.Record.ActiveQuests.First();
                DailyQuestGoalRecord goal;
                quest.TryGetGoalRecord(quest.DailyQuestSettings.Goal, out goal);
                int progress = goal.Progress;

                Press(DeveloperConsole.OpenButtonLabel, "Quests", "Trigger");

                Assert.Equal(progress + 1, goal.Progress);
            });
        }
        [Fact]
        public void TheMissionTabStartsAMissionAndReportsItsProgress()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();

                // A newly started mission raised once must show progress 1.
                Press(DeveloperConsole.OpenButtonLabel, "Mission", "Start new Mission", "Increase Progress (+1)");

                Assert.Equal(1, QuestManager.CurrentQuest.Progress);
                // A new process: the saved mission hears a level won before anything asks for it.
                typeof(QuestManager).GetField("currentQuest", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                // The static current quest was cleared above, so after this restart the mission
                // must come from saved data.
                StartProgram();
                // A won level must reach the reloaded mission and raise its progress from 1 to 2.
                EventSystem.Instance.SendEvent<LevelCompletedEvent<PlayableLevelData>>(e => e.Succeeded = true);
                Assert.Equal(2, QuestManager.CurrentQuest.Progress);
            });
        }

        [Fact]
        public void ACollectedQuestWhoseCooldownRanOutWhileTheGameWasClosedGivesWayToTheNextAtTheStart()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                DailyQuestRecord quest = LocalPlayer.Instance.Record.ActiveQuests.GetQuest(0);
                LocalPlayer.Instance.StartQuestCooldown(quest);
                // The cooldown end is set one second in the past, so at the next start the
                // cooldown has already run out.
                quest.CooldownEndTimestamp = DateTime.Now.AddSeconds(-1);
                // The record is saved by hand because the restart below reads it from disk.
                LocalPlayer.Instance.Save();

                StartProgram();

                // Slot 0 must now hold the next quest in place of the collected one.
                Assert.Equal("Quest_PlayMoreLevels", LocalPlayer.Instance.Record.ActiveQuests.GetQuest(0).DailyQuestSettings.Id);
            });
        }

        [Fact]
        public void GoingToTheBackgroundSchedulesTheNotificationsAndADueCostumeOneGivesACostumeOnReturn()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                // Going to the background must schedule the notifications, including the dolphin
                // reminder.
                EngineLoop.SendApplicationPause(true);
                Assert.Contains(LocalNotifications.Scheduled, n => n.title == "Your dolphin misses you!");
                // Single requires exactly one notification with a costume component.
                PushNotificationSettings costume = PushNotificationDatabase.GetNotifications(n => n.GetComponent<CostumeComponent>() != null).Single();
                // Its time is set one second in the past, so it counts as due when the game
                // returns.
                costume.TimeScheduled = DateTime.Now.AddSeconds(-1);
                int owned = CostumeManager.NumBoughtCostumes;

                EngineLoop.SendApplicationPause(false);
                // Returning must grant exactly one costume for the due notification.
                Assert.Equal(owned + 1, CostumeManager.NumBoughtCostumes);
            });
        }

        [Fact]
        public void TheMultiplayerTabSwitchesThePlayersSide()
        {
            WithNewDataFolder(() =>
            {
                StartProgram();
                Side side = MultiplayerUtilities.CurrentPlayerSide;
                // The other side is chosen so that the press always changes the value. The
                // button's label is the enum name.
                Side other = side == Side.Left ? Side.Right : Side.Left;
                try
                {
                    Press(DeveloperConsole.OpenButtonLabel, "Multiplayer", other.ToString());

                    Assert.Equal(other, MultiplayerUtilities.CurrentPlayerSide);
                }
                finally
                {
                    // The side is static and outlives the data folder, so it is put back for the
                    // tests that follow.
                    MultiplayerUtilities.CurrentPlayerSide = side;
                }
            });
        }
    }
}
