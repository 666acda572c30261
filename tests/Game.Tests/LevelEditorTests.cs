/*
 * Drives the level editor end to end: opening its scene and menu, placing and dragging tricks,
 * saving and reloading levels, and test-playing. It also covers publishing to and querying the
 * cloud service, sharing, liking, and the hourly limit on creating levels. Every test runs inside
 * WithNewDataFolder, so saved levels and player prefs start empty. Cloud calls answer on another
 * thread, so Wait blocks on an event and turns the success or failure callback into a return value
 * or a failed assertion. Level writes SaveData files directly, and Places flattens any level's
 * tricks into strings that can be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CYVATRA.LevelEditor;
using CYVATRA.LevelEditor.CloudStorage;
using CYVATRA.LevelEditor.UI.Dialogues;
using elbeRo.Platform;
using elbeRo.UI.Window;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // The level editor: building and saving a level in the LevelEditor scene, publishing it to the
    // Parse replacement, the cloud's listings and ratings, and the limit on creating levels.
    public class LevelEditorTests
    {

        // Opens the editor as UILevelEditorCreate does: the LevelEditor scene, then its editor menu.
        private static UILevelEditorMenu OpenEditor()
        {
            // Resetting first discards the previous editor's scene and menus, so calling this
            // twice in one test reopens the editor from scratch, and Host.Scenes.Build supplies
            // the content for LoadScene.
            TestData.ResetEngine();
            SceneManager.SceneBuilder = Host.Scenes.Build;
            SceneManager.LoadScene("LevelEditor");
            // Three frames let the scene's objects start before the menu is activated, and three
            // more let the menu set itself up before CurrentMenu is read.
            EngineLoop.Run(3);
            MenuManager.Instance.ActivateMenu("LevelEditor");
            EngineLoop.Run(3);
            return (UILevelEditorMenu)MenuManager.Instance.CurrentMenu;
        }

        // The cloud answers from its own thread, as Parse does.
        private static T Wait<T>(Action<Action<T>, Action> call)
        {
            T result = default(T);
            bool failed = false;
            using (var done = new ManualResetEventSlim())
            {
                // Both callbacks set the same event, and failed records which of the two fired.
                call(r => { result = r; done.Set(); }, () => { failed = true; done.Set(); });
                // The five-second timeout turns a missing answer into a failed test instead of a
                // hang.
                Assert.True(done.Wait(5000), "no answer from the cloud");
            }
            // The failure check runs after the wait, so a failure callback cannot pass silently as
            // a default result.
            Assert.False(failed, "the cloud call failed");
            return result;
        }

        private static SaveData Level(params int[] trickIds)
        {
            // Trick i goes to trickset i % 4, so a fifth trick would wrap back to trickset 0.
            // PositionX is i * 2.5 in the invariant culture, so index 2 gives "5" in trickset 2,
            // and index 1 gives "2.5" rather than a culture's "2,5".
            SaveData level = UILevelEditorMenu.NewLevel();
            for (int i = 0; i < trickIds.Length; i++)
            {
                level.AddTrick(new Dictionary<string, string> { { "Id", trickIds[i].ToString() }, { "PositionX", (i * 2.5f).ToString(System.Globalization.CultureInfo.InvariantCulture) }, { "PositionY", "1" }, { "PositionZ", "0" } }, i % 4);
            }
            // The level is saved under its own FileName before it is returned, so a later
            // SaveData.Load of FileName plus ".cyvatra" finds it.
            level.Save(level.FileName);
            return level;
        }

        private static List<string> Places(SaveData level)
        {
            // Each trick becomes "trickset:Id@x,y", for example "0:1@3,2". The z position is left
            // out, and the order follows the tricksets and then their entries.
            return level.Tricksets.SelectMany((t, i) => t.Select(e => i + ":" + e["Id"] + "@" + e["PositionX"] + "," + e["PositionY"])).ToList();
        }

        [Fact]
        public void ALevelBuiltInTheEditorIsSavedAndOpensAgainWithItsTricksInPlace()
        {
            WithNewDataFolder(() =>
            {
                UILevelEditorMenu editor = OpenEditor();
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(1), 0, new Vector3(3f, 2f, 0f));
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(0), 0, new Vector3(-4f, 1f, 0f));
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(2), 1, new Vector3(0f, 5f, 0f));
                SaveData saved = editor.Save();

                // The work in progress is kept, so opening the editor again brings the saved level
                // back.
                editor = OpenEditor();

                // CurrentObjectAmount counts tricks per trickset: two in trickset 0, one in
                // trickset 1 and none in the last two.
                Assert.Equal(new[] { 2, 1, 0, 0 }, editor.CurrentObjectAmount);
                var placed = Arena.Instance.Tricksets.SelectMany((t, i) => t.GetComponentsInChildren<LevelEditorTrickItem>(true)
                    .Select(item => i + ":" + item.TrickMetaData.Id + "@" + item.transform.position.x + "," + item.transform.position.y)).ToList();
                Assert.Equal(new[] { "0:1@3,2", "0:0@-4,1", "1:2@0,5" }, placed);
                // The file loaded from FileName plus ".cyvatra" must hold the same placements as
                // the SaveData that Save returned.
                Assert.Equal(Places(saved), Places(SaveData.Load(saved.FileName + ".cyvatra")));
            });
        }

        [Fact]
        public void APaletteTrickDraggedOntoTheAreaIsPlacedAndItsDeleteButtonRemovesIt()
        {
            WithNewDataFolder(() =>
            {
                UILevelEditorMenu editor = OpenEditor();
                GameObject item = editor.Grid.GetComponentInChildren<CYVATRA.LevelEditor.UI.DragDrop.TrickUIItem>().gameObject;
                // The drag is simulated with messages. OnDragStart on the palette item makes a
                // copy that UICamera.currentTouch.current points at, and that copy is dragged by
                // (0, 300) and dropped, with frames in between so the drop zone can react.
                item.SendMessage("OnDragStart");
                GameObject copy = UICamera.currentTouch.current;
                copy.SendMessage("OnDrag", new Vector2(0f, 300f));
                EngineLoop.Run(2);
                copy.SendMessage("OnDragEnd");
                EngineLoop.Run(2);

                Assert.Equal(new[] { 1, 0, 0, 0 }, editor.CurrentObjectAmount);
                // The palette counter drops from 5 to 4 when the trick is placed and goes back to
                // 5 after the delete below.
                Assert.Equal("4", item.GetComponentsInChildren<UILabel>(true).First(l => l.name == "counterLabel").text);
                LevelEditorTrickItem placed = Arena.Instance.Tricksets[0].GetComponentInChildren<LevelEditorTrickItem>();
                Assert.InRange(placed.transform.position.y, 0f, 5f); // by the water, within the dolphin's jump

                // The placed trick's entry is the drop zone's first child, and the click goes to
                // its deleteButton child.
                editor.ActiveUIDropZone.transform.GetChild(0).Find("deleteButton").gameObject.SendMessage("OnClick");
                EngineLoop.Run(2);
                Assert.Equal(new[] { 0, 0, 0, 0 }, editor.CurrentObjectAmount);
                Assert.Equal("5", item.GetComponentsInChildren<UILabel>(true).First(l => l.name == "counterLabel").text);
                Assert.Null(Arena.Instance.Tricksets[0].GetComponentInChildren<LevelEditorTrickItem>());
            });
        }

        [Fact]
        public void ATestPlayedLevelWithACoinAndAHoopIsDoneInOneJumpFromTheDolphin()
        {
            WithNewDataFolder(() =>
            {
                UILevelEditorMenu editor = OpenEditor();
                // Both tricks sit in trickset 0, one at x -4 and height 4 and the other at x 6 and
                // height 5.
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(0), 0, new Vector3(-4f, 4f, 0f));
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(1), 0, new Vector3(6f, 5f, 0f));
                editor.TestLevel();
                // 120 frames at 1/30 s give four seconds for the test level to load and its show
                // to start before the swipe.
                EngineLoop.Run(120, 1f / 30f);

                Vector2 from = Camera.main.WorldToScreenPoint(CYVATRA.Game.Dolphin.Dolphin.Instance.CachedTransform.position);
                // The swipe starts on the dolphin's screen position and ends 100 pixels to the
                // right and 200 up from it.
                Host.Program.Finger(from, from + new Vector2(100f, 200f), 6);
                EngineLoop.Run(90, 1f / 30f);

                // The coin's collect objective and the hoop are both done, so the show goes on to its end.
                Assert.True(CYVATRA.Level.LevelManager.CurrentLevelController.CurrentTricksetRuntime.IsFinished);
            });
        }

        [Fact]
        public void APublishedLevelIsListedAmongTheLatestAndLoadsById()
        {
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                var cloud = Settings.Instance.GetCloudServiceImplementation();
                SaveData older = Level(1);
                SaveData level = Level(1, 2, 0);
                // A level made by a newer game version is not offered to this one.
                SaveData newer = Level(2);
                newer.Version = (Settings.Instance.Version + 1).ToString();
                Wait<string>((ok, fail) => cloud.SubmitToCloud(newer, ok, fail));

                Wait<string>((ok, fail) => cloud.SubmitToCloud(older, ok, fail));
                // The 20 ms pause puts older's submission clearly before level's, so the latest
                // list shows level first, then older, and leaves newer out.
                Thread.Sleep(20);
                string objectId = Wait<string>((ok, fail) => cloud.SubmitToCloud(level, ok, fail));

                SaveData[] latest = Wait<SaveData[]>((ok, fail) => cloud.LoadLatestLevels(ok, fail));
                Assert.Equal(new[] { level.Id, older.Id }, latest.Select(l => l.Id));
                SaveData loaded = Wait<SaveData>((ok, fail) => cloud.LoadLevelById(level.Id, ok, fail));
                Assert.Equal(Places(level), Places(loaded));
                // AlternativeId carries the object id that the cloud returned when the level was
                // submitted.
                Assert.Equal(objectId, loaded.AlternativeId);
                Assert.True(loaded.Submitted);
                // The local file now knows its online copy.
                Assert.Equal(objectId, SaveData.Load(level.FileName + ".cyvatra").AlternativeId);
            });
        }

        [Fact]
        public void ALikeOnTheScreenThatEndsADownloadedLevelCountsForThatLevel()
        {
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                var cloud = Settings.Instance.GetCloudServiceImplementation();
                SaveData level = Level(1);
                Wait<string>((ok, fail) => cloud.SubmitToCloud(level, ok, fail));
                // The like goes to Utilities.LastLevelLoaded, which here is the copy downloaded
                // from the cloud rather than the local file.
                Utilities.LastLevelLoaded = Wait<SaveData>((ok, fail) => cloud.LoadLevelById(level.Id, ok, fail));
                GameObject menu = new GameObject("CustomLevelComplete");
                // The menu stays inactive until likeButton is set, so UICustomLevelComplete starts
                // with the button already in place.
                menu.SetActive(false);
                GameObject like = new GameObject("likeButton");
                SetField(menu.AddComponent<UICustomLevelComplete>(), "likeButton", like);
                menu.SetActive(true);

                like.SendMessage("OnClick");

                // The like reaches the cloud asynchronously, so the level is reloaded up to 100
                // times, 20 ms apart (about two seconds), until its Likes are no longer 0.
                for (int i = 0; i < 100 && Wait<SaveData>((ok, fail) => cloud.LoadLevelById(level.Id, ok, fail)).Likes == 0; i++) Thread.Sleep(20);
                Assert.Equal(1, Wait<SaveData>((ok, fail) => cloud.LoadLevelById(level.Id, ok, fail)).Likes);
            });
        }

        [Fact]
        public void ASharedLevelIsSavedAsSubmittedAndTheLatestListAsksTheCloudAgain()
        {
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                SaveData level = Level(1);
                Utilities.LastLevelLoaded = level;
                // A stored time for the latest-list cache marks a recent listing, and sharing has
                // to clear it to an empty string so that the next listing asks the cloud again.
                PlayerPrefsManager.SetString("LevelEditor.Cache.LatestTime", DateTime.Now.ToString("O"));

                // ShareLevel's success callback takes no value, so it is wrapped to fit Wait's
                // one-value callback.
                Wait<bool>((ok, fail) => Utilities.ShareLevel(() => ok(true), fail));

                Assert.True(SaveData.Load(level.FileName + ".cyvatra").Submitted);
                Assert.Equal("", PlayerPrefsManager.GetString("LevelEditor.Cache.LatestTime"));
            });
        }

        [Fact]
        public void BackFromTheEditorSavesTheWorkInProgressAndOpensLevelEditorCreate()
        {
            WithNewDataFolder(() =>
            {
                UILevelEditorMenu editor = OpenEditor();
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(1), 0, new Vector3(3f, 2f, 0f));

                editor.transform.Find("backButton").gameObject.SendMessage("OnClick");
                // 300 frames at 1/30 s give ten seconds for the save, the switch to the MainMenu
                // scene and the change of menu.
                EngineLoop.Run(300, 1f / 30f);

                Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
                Assert.Equal("LevelEditorCreate", MenuManager.Instance.CurrentMenu.name);
                // The work in progress is stored in player prefs under WorkInProgressKey and holds
                // the one placed trick in trickset 0.
                Assert.Single(PlayerPrefsManager.GetObject<SaveData>(UILevelEditorMenu.WorkInProgressKey, null).Tricksets[0]);
            });
        }

        [Fact]
        public void TopRatedListsThisWeeksLevelsMostLikedFirstAndMyLevelsOnlyMine()
        {
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                var cloud = Settings.Instance.GetCloudServiceImplementation();
                // Only foreign has another creator, so LoadUserLevels leaves it out, while the
                // top-rated list still counts it among its three levels, with liked and its 3
                // likes first.
                SaveData liked = Level(1), other = Level(2), foreign = Level(0);
                liked.Likes = 3;
                foreign.Creator = "another-device";
                foreach (SaveData level in new[] { liked, other, foreign })
                    Wait<string>((ok, fail) => cloud.SubmitToCloud(level, ok, fail));

                SaveData[] top = Wait<SaveData[]>((ok, fail) => cloud.LoadTopRatedLevels(ok, fail));
                Assert.Equal(liked.Id, top[0].Id);
                Assert.Equal(3, top.Length);
                SaveData[] mine = Wait<SaveData[]>((ok, fail) => cloud.LoadUserLevels(ok, fail));
                // Both id lists are sorted before they are compared, so the order of
                // LoadUserLevels does not matter.
                Assert.Equal(new[] { other.Id, liked.Id }.OrderBy(x => x), mine.Select(l => l.Id).OrderBy(x => x));
            });
        }

        [Fact]
        public void AnUnknownLevelIdFailsToLoad()
        {
            WithNewDataFolder(() =>
            {
                TestData.ResetEngine();
                var cloud = Settings.Instance.GetCloudServiceImplementation();
                bool failed = false;
                using (var done = new ManualResetEventSlim())
                {
                    // Failure is awaited directly here, because Wait would fail the test on
                    // exactly this callback.
                    cloud.LoadLevelById("no-such-level", l => done.Set(), () => { failed = true; done.Set(); });
                    Assert.True(done.Wait(5000));
                }
                Assert.True(failed);
            });
        }

        [Fact]
        public void CreatingALevelPlaysTheVideoThenOpensTheEditorOnAnEmptyLevel()
        {
            WithNewDataFolder(() =>
            {
                UILevelEditorMenu editor = OpenEditor();
                // A placed and saved trick gives the editor a work in progress, which Create has
                // to replace with an empty level.
                editor.PlaceTrick(Settings.Instance.GetTrickItemByID(1), 0, Vector3.zero);
                editor.Save();
                // The ad wrapper asks for a video when it starts; the answer comes a frame later.
                Assert.NotNull(CYVATRA.ThirdParty.SpilCYVATRA.Instance);
                EngineLoop.Run(2);

                new GameObject("Create").AddComponent<UILevelEditorCreate>().OnClick();
                // 600 frames at 1/30 s give 20 seconds for the video and the return to the editor,
                // and CurrentMenu is read again afterwards.
                EngineLoop.Run(600, 1f / 30f);

                editor = (UILevelEditorMenu)MenuManager.Instance.CurrentMenu;
                Assert.Equal(new[] { 0, 0, 0, 0 }, editor.CurrentObjectAmount);
                Assert.Empty(Arena.Instance.Tricksets[0].GetComponentsInChildren<LevelEditorTrickItem>(true));
                // The count of 2 is one for the opening in OpenEditor and one for this Create.
                Assert.Equal(2, PlayerPrefsManager.GetInt("LevelEditor.Create.AmountWithinTime"));
            });
        }

        [Fact]
        public void CreatingALevelIsRefusedPastFiveLevelsWithinAnHour()
        {
            WithNewDataFolder(() =>
            {
                // Each new level is an editor opened without a work in progress.
                for (int i = 0; i < 5; i++)
                {
                    // Deleting the work in progress makes each opening count as a new level, so
                    // five openings bring the count to 5.
                    PlayerPrefsManager.DeleteKey(UILevelEditorMenu.WorkInProgressKey);
                    OpenEditor();
                }
                Assert.Equal(5, PlayerPrefsManager.GetInt("LevelEditor.Create.AmountWithinTime"));
                // A restart keeps the hour's count (the saved time is read back as it was written).
                PlayerPrefs.Reload();

                var create = new GameObject("Create").AddComponent<UILevelEditorCreate>();
                // A sixth creation within the hour is refused: the error dialogue opens with the
                // limit headline, and the LevelEditor scene stays active.
                create.OnClick();
                EngineLoop.Run(3);

                Assert.True(ErrorMessageDialogue.Instance.gameObject.activeSelf);
                // The headline id is a private field, so it is read by reflection.
                Assert.Equal("MAX 5 shared levels per hour\nPlease try again in 1 hour", typeof(ErrorMessageDialogue).GetField("currentHeadlineLocaId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ErrorMessageDialogue.Instance));
                Assert.Equal("LevelEditor", SceneManager.GetActiveScene().name);
            });
        }
    }
}
