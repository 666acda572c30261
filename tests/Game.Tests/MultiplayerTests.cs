using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CYVATRA;
using CYVATRA.Level;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Requests.Events;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Score;
using CYVATRA.Show;
using elbeRo.EventSystems;
using elbeRo.Platform;
using elbeRo.Serialization;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestData;

namespace Game.Tests
{
    // Multiplayer: the game's requests against the server stand-in (stubs/Server) on 127.0.0.1.
    public class MultiplayerTests
    {
        private static readonly MultiplayerServer server = MultiplayerServer.Start();

        // Runs the test as a new device (empty player prefs) with the build's server setting
        // pointing at the stand-in (or at the server of that url).
        private static void AsNewDevice(Action test, string url = null)
        {
            TestData.ResetEngine();
            WithNewDataFolder(() =>
            {
                var settings = Resources.Load<RuntimePlayerSettings>("RuntimePlayerSettings");
                typeof(RuntimePlayerSettings).GetField("entries", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings,
                    new List<RuntimePlayerSettings.Entry> { new RuntimePlayerSettings.Entry { key = "leaderboardServer", value = url ?? server.Url } });
                server.RequiredVersion = null;
                // As at a new start: the settings asset is read again (the reset destroyed the last one), the
                // in-memory cache is empty and nobody is logged in.
                ((System.Collections.IDictionary)typeof(CYVATRA.GameLogic.AbstractSettingsAsset<Settings>)
                    .GetField("instances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                ((System.Collections.IDictionary)typeof(Cache).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
                MultiplayerManager.ChangePlayerId(-1);
                MultiplayerManager.OpponentEntry = null;
                test();
            });
        }

        // Steps frames while the requests travel.
        private static void StepUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "the request did not finish");
                EngineLoop.Step(1f / 60f);
                Thread.Sleep(2);
            }
        }

        // Starts the program as the host does, up to the main menu.
        private static void StartProgram()
        {
            SceneManager.SceneBuilder = Host.Scenes.Build;
            SceneManager.LoadScene("MainMenu");
            EngineLoop.Run(30, 1f / 30f);
        }

        // Plays the show in steps of a tenth of a second (at most five minutes).
        private static void PlayShowUntil(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++) EngineLoop.Step(0.1f);
            Assert.True(done(), "the show did not get there");
        }

        private static void Login()
        {
            bool? loggedIn = null;
            MultiplayerManager.LoginPlayer(ok => loggedIn = ok);
            StepUntil(() => loggedIn.HasValue);
            Assert.True(loggedIn.Value);
            bool dayKnown = false;
            MultiplayerManager.GetDayIdentifier(() => dayKnown = true);
            StepUntil(() => dayKnown);
        }

        // Sends the request and waits for its RequestResponseEvent.
        private static RequestResponseEvent<T> Await<T>(Action send) where T : class, IResponse
        {
            T response = null;
            bool? success = null;
            EventSystem.EventDelegate<RequestResponseEvent<T>> listener = e => { response = e.Response; success = e.Success; };
            EventSystem.Instance.AddListener(listener);
            send();
            StepUntil(() => success.HasValue);
            EventSystem.Instance.RemoveListener(listener);
            return new RequestResponseEvent<T> { Response = response, Success = success.Value };
        }

        [Fact]
        public void ANewDeviceCreatesAPlayerThenLogsInWithASession()
        {
            AsNewDevice(() =>
            {
                int created = server.CallCount("/api/Player/CreatePlayer");
                Login();

                Assert.Equal(created + 1, server.CallCount("/api/Player/CreatePlayer"));
                Assert.True(MultiplayerManager.IsLoggedIn);
                Assert.NotEqual(-1, MultiplayerManager.PlayerId);
                Assert.StartsWith("Guest", MultiplayerManager.LocalPlayer.Name);
                Assert.False(string.IsNullOrEmpty(MultiplayerManager.LoginToken));
                Assert.True(MultiplayerManager.LeagueEndTime > DateTime.UtcNow);

                // The next start logs the same player in again without creating one.
                int id = MultiplayerManager.PlayerId;
                Login();
                Assert.Equal(created + 1, server.CallCount("/api/Player/CreatePlayer"));
                Assert.Equal(id, MultiplayerManager.LocalPlayer.ID);
            });
        }

        [Fact]
        public void EnteringTheMultiplayerWorldLogsInAndListsTheLeaderboardOfThePlayersLeague()
        {
            AsNewDevice(() =>
            {
                // A player who placed into Silver on an earlier start (the console's "Placement Silver").
                Login();
                Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(8000));
                int id = MultiplayerManager.PlayerId;
                MultiplayerManager.ChangePlayerId(id);
                StartProgram();

                MultiplayerUtilities.MultiplayerWorld.TryInteraction();
                StepUntil(() => MenuManager.Instance.CurrentMenu.name == "Leaderboard");
                Assert.True(MultiplayerManager.IsLoggedIn);
                // The listing shows a row per entry of the Silver league, the player's own with their rating.
                StepUntil(() => Cache.GetObject<GetLeaderboardResponse>("GetLeaderboardSilver") != null);
                int entries = Cache.GetObject<GetLeaderboardResponse>("GetLeaderboardSilver").Entries.Count;
                Transform grid = MenuManager.Instance.CurrentMenu.transform.Find("Parts/ScrollView/Grid");
                StepUntil(() => grid.GetComponentsInChildren<LeaderboardEntryItem>().Length == entries);
                LeaderboardEntryItem own = Array.Find(grid.GetComponentsInChildren<LeaderboardEntryItem>(), row => row.Entry.PlayerId == id);
                Assert.Equal(LocalPlayer.CurrentPlayerData.PlayerName, own.transform.Find("Username").GetComponent<UILabel>().text);
                Assert.Equal("1400", own.transform.Find("Rating").GetComponent<UILabel>().text);

                // The prizes by rank from 1; another league's button shows that league locked, with the rating it needs.
                Transform menu = MenuManager.Instance.CurrentMenu.transform;
                StepUntil(() => menu.Find("Parts/PrizeDisplay/Prize1/Bracket").GetComponent<UILabel>().text == "1 - 1");
                EngineInput.Click(menu.Find("leagueButtonContainer/GoldButton").gameObject);
                Assert.True(menu.Find("lockedPanel/lockedContainer").gameObject.activeInHierarchy);
                Assert.Equal("1599 +", menu.Find("lockedPanel/lockedContainer/lockedRatingLabel").GetComponent<UILabel>().text);
            });
        }

        [Fact]
        public void AClientVersionTheServerDoesNotAcceptLeadsToTheStorePage()
        {
            AsNewDevice(() =>
            {
                server.RequiredVersion = "99.0";
                StartProgram();

                bool? interacted = null;
                MultiplayerUtilities.MultiplayerWorld.TryInteraction(ok => interacted = ok);
                Transform dialog = RequestStatusDialog.Instance.transform;
                StepUntil(() => dialog.Find("statusLabel").GetComponent<UILabel>().text.Contains("99.0"));
                Assert.False(MultiplayerManager.IsLoggedIn);

                // The update button passes the parental gate and opens the store page.
                TextWriter console = Console.Out;
                var output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    EngineInput.Click(dialog.Find("customButton").gameObject);
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.True(interacted);
                Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", output.ToString());
            });
        }

        [Fact]
        public void ANewPlayerPlaysThePlacementMatchAndIsAssignedTheLeagueOfTheScore()
        {
            AsNewDevice(() =>
            {
                StartProgram();

                // Entering as a new player leads to the placement match against its built-in ghost.
                MultiplayerUtilities.MultiplayerWorld.TryInteraction();
                StepUntil(() => ShowRuntimeManager.CurrentShowRuntime != null);
                ShowRuntime show = ShowRuntimeManager.CurrentShowRuntime;
                Assert.Equal("Coach", GhostManager.CurrentGhostData.Username);
                PlayShowUntil(() => show.State != null && show.State.UniqueName == "Trickset");
                ScoreManager.AddScore(new ScoreBonus { Points = 8000 }, LocalPlayer.CurrentPlayerData);
                PlayShowUntil(() => MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == "MultiplayerComplete");
                Assert.Equal(8000, MultiplayerManager.PlacementMatchResult);

                // Back in the leaderboard the result is uploaded and the league assigned: 1000 + 8000 / 20 is Silver.
                EngineInput.Click(MenuManager.Instance.CurrentMenu.transform.Find("proceedButton").gameObject);
                Transform quests = CYVATRA.UI.Dialogues.UIDailyQuestsDialog.Instance.transform;
                PlayShowUntil(() => quests.gameObject.activeInHierarchy);
                EngineInput.Click(quests.Find("closeButton").gameObject);
                PlayShowUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == "Leaderboard");
                StepUntil(() => LeagueAssignmentDialog.Instance.gameObject.activeInHierarchy);
                Assert.Equal(LeagueType.Silver, MultiplayerManager.PlayerLeague);
                Assert.False(MultiplayerManager.PlacementMatchNeeded());
            });
        }

        [Fact]
        public void TheLeaderboardIsAnsweredFromTheCacheUntilItExpires()
        {
            AsNewDevice(() =>
            {
                Login();
                int calls = server.CallCount("/api/Leaderboard/GetLeaderboard");

                var first = Await<GetLeaderboardResponse>(() => MultiplayerManager.GetLeaderboard(LeagueType.Bronze));
                var second = Await<GetLeaderboardResponse>(() => MultiplayerManager.GetLeaderboard(LeagueType.Bronze));
                Assert.True(second.Success);
                Assert.Same(first.Response, second.Response);
                Assert.Equal(calls + 1, server.CallCount("/api/Leaderboard/GetLeaderboard"));

                // Aged past its expiry, the answer is asked for again.
                Cache.SetObject("GetLeaderboardBronze", first.Response, TimeSpan.Zero);
                var third = Await<GetLeaderboardResponse>(() => MultiplayerManager.GetLeaderboard(LeagueType.Bronze));
                Assert.NotSame(first.Response, third.Response);
                Assert.Equal(calls + 2, server.CallCount("/api/Leaderboard/GetLeaderboard"));
            });
        }

        // A player placed with that score who has played a match, uploading their ghost; then a second
        // player placed the same way, in the leaderboard. Returns the first one's id.
        private static int RivalThenPlayerInLeaderboard(int placementScore, LeagueType league, MatchResult result, string name, int costume)
        {
            Login();
            Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(placementScore));
            int rivalId = MultiplayerManager.PlayerId;
            Await<UploadMatchResultResponse>(() => MultiplayerManager.UploadMatchResult(new MatchResultData
            {
                PlayerId = rivalId, League = league, Result = result,
                GhostData = CustomSerializer.SerializeToString(new GhostData { Username = name, CostumeId = costume, TricksetData = new List<GhostTricksetRecording>() }),
            }));
            MultiplayerManager.ChangePlayerId(-1);
            Login();
            Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(placementScore));
            MultiplayerManager.ChangePlayerId(MultiplayerManager.PlayerId);
            StartProgram();
            MultiplayerUtilities.MultiplayerWorld.TryInteraction();
            StepUntil(() => MenuManager.Instance.CurrentMenu.name == "Leaderboard");
            return rivalId;
        }

        [Fact]
        public void PlayFindsAnOpponentOfTheLeagueAndStartsTheMatchAgainstTheirGhost()
        {
            AsNewDevice(() =>
            {
                // A Gold player who has played a match; another Gold player enters the leaderboard and presses Play.
                int rivalId = RivalThenPlayerInLeaderboard(90000, LeagueType.Gold, MatchResult.Draw, "Rival", 3);
                StepUntil(() => MultiplayerManager.CurrentDailyLevel != null);

                EngineInput.Click(MenuManager.Instance.CurrentMenu.transform.Find("playButton").gameObject);
                StepUntil(() => GhostManager.CurrentGhostData != null && GhostManager.CurrentGhostData.Username == "Rival");
                Assert.Equal(rivalId, MultiplayerManager.OpponentEntry.PlayerId);
                Assert.IsType<MultiplayerLevelController>(LevelManager.CurrentLevelController);
                PlayShowUntil(() => SceneManager.GetActiveScene().name == "MultiplayerShow" && !SceneUtility.IsCurrentlyLoading);
                // The intro dialog introduces the opponent.
                Transform intro = MultiplayerIntroDialog.Instance.transform;
                PlayShowUntil(() => intro.gameObject.activeInHierarchy);
                Assert.Contains("Rival", new[] { "leftPlayer", "rightPlayer" }.Select(side => intro.Find(side + "/playerNameLabel").GetComponent<UILabel>().text));
            });
        }

        [Fact]
        public void ChallengingAListedPlayerDownloadsTheirGhostAndStartsTheMatch()
        {
            AsNewDevice(() =>
            {
                // A Bronze player who has played a match; another Bronze player finds them in the leaderboard and challenges them.
                int rivalId = RivalThenPlayerInLeaderboard(0, LeagueType.Bronze, MatchResult.Win, "Challenger", 2);
                Transform grid = MenuManager.Instance.CurrentMenu.transform.Find("Parts/ScrollView/Grid");
                StepUntil(() => Array.Exists(grid.GetComponentsInChildren<LeaderboardEntryItem>(), row => row.Entry.PlayerId == rivalId));
                LeaderboardEntryItem rival = Array.Find(grid.GetComponentsInChildren<LeaderboardEntryItem>(), row => row.Entry.PlayerId == rivalId);

                EngineInput.Click(rival.transform.Find("ChallengeButton").gameObject);
                Transform dialog = LeaderboardChallengeDialog.Instance.transform;
                StepUntil(() => dialog.Find("challengeButton").gameObject.activeSelf);
                Assert.Equal("Challenger", dialog.Find("opponentLabel").GetComponent<UILabel>().text);
                EngineInput.Click(dialog.Find("challengeButton").gameObject);

                Assert.Equal("Challenger", GhostManager.CurrentGhostData.Username);
                Assert.Equal(rivalId, MultiplayerManager.OpponentEntry.PlayerId);
                Assert.True(MultiplayerManager.ChallengedOpponent);
                PlayShowUntil(() => SceneManager.GetActiveScene().name == "MultiplayerShow" && !SceneUtility.IsCurrentlyLoading);
            });
        }

        [Fact]
        public void AMatchAgainstAGhostIsPlayedInTheMultiplayerShowAndItsResultChangesTheRating()
        {
            AsNewDevice(() =>
            {
                Login();
                Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(8000));
                StartProgram();
                StepUntil(() => MultiplayerManager.CurrentDailyLevel != null);
                int uploads = server.CallCount("/api/Leaderboard/UploadMatchResult");
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);

                // The daily level against a recorded ghost (no opponent chosen), in the MultiplayerShow scene.
                MultiplayerUtilities.StartMultiplayerLevel();
                ShowRuntime show = ShowRuntimeManager.CurrentShowRuntime;
                PlayShowUntil(() => show.State != null && show.State.UniqueName == "Trickset");
                Assert.Equal("MultiplayerShow", SceneManager.GetActiveScene().name);

                // The player scores 500; the ghost replays its recording, whose jump through the hoop ends the trickset.
                ScoreManager.AddScore(new ScoreBonus { Points = 500 }, LocalPlayer.CurrentPlayerData);
                PlayShowUntil(() => MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == "MultiplayerComplete");
                var result = (CYVATRA.Multiplayer.Score.MultiplayerLevelResult)LevelManager.CurrentLevelResult;
                Assert.Equal(MatchResult.Win, result.UserResult.Result);
                Assert.Equal(20, (result.UserResult == result.LeftPlayerResult ? result.RightPlayerResult : result.LeftPlayerResult).Score);
                // Silver pays 50 coins for a win and 200 as the bonus against rank 0.
                Assert.Equal(coins + 50 + 200, LocalPlayer.GetCredits(MoneyType.Coin));
                // The scores count up once the menu is in.
                Transform menu = MenuManager.Instance.CurrentMenu.transform;
                PlayShowUntil(() => Array.Exists(menu.GetComponentsInChildren<UILabel>(), label => label.name == "scoreLabel" && label.text == "500"));

                // The result goes to the server: a win against an equal rating gives half of K.
                StepUntil(() => server.CallCount("/api/Leaderboard/UploadMatchResult") == uploads + 1 && MultiplayerManager.LastRatingChange != 0);
                Assert.Equal(16, MultiplayerManager.LastRatingChange);
            });
        }

        [Fact]
        public void TheServerKeepsItsPlayersInItsFileAndANewDayKeepsTheWinnersAndRanksOfTheDayBefore()
        {
            int id = 0;
            AcrossADayChange(() =>
            {
                // A player placed into Silver; the server stops, and starts again the next day.
                Login();
                Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(8000));
                id = MultiplayerManager.PlayerId;
            }, () =>
            {
                Login();
                // A new player places above them: yesterday's winner is now second.
                MultiplayerManager.ChangePlayerId(-1);
                Login();
                Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(10000));
                var winners = Await<GetPreviousWinnersResponse>(() => MultiplayerManager.GetPreviousWinners(LeagueType.Silver));
                Assert.Equal(new[] { id }, winners.Response.Winners.Select(w => w.PlayerId));
                var entry = Await<GetLeaderboardEntryResponse>(() => MultiplayerManager.GetUserEntry(id)).Response.Entry;
                Assert.Equal(new[] { 1, 0 }, new[] { entry.Rank, entry.PreviousRank });
            });
        }

        /// <summary>
        /// A new device on a server of its own that saves to a file: after the first part the server stops, its day is
        /// moved back by one, and it starts again on the same port for the second part.
        /// </summary>
        private static void AcrossADayChange(Action dayBefore, Action nextDay)
        {
            string file = Path.Combine(Path.GetTempPath(), "mp-server-" + Guid.NewGuid().ToString("N") + ".json");
            MultiplayerServer first = MultiplayerServer.Start(0, file);
            AsNewDevice(() =>
            {
                dayBefore();
                first.Dispose();
                File.WriteAllText(file, File.ReadAllText(file).Replace(DateTime.UtcNow.ToString("yyyy-MM-dd"), DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd")));
                using (MultiplayerServer.Start(first.Port, file)) nextDay();
            }, first.Url);
            File.Delete(file);
        }

        [Fact]
        public void ARecordedTricksetIsSavedAsGhostDataOfThePlayersSide()
        {
            AsNewDevice(() =>
            {
                StartProgram();

                // What the developer console's "Start recording" does for a multiplayer trickset.
                GhostRecordingLevelData level = Settings.GhostRecordingLevel;
                level.Tricksets = new List<CYVATRA.Show.Tricks.AbstractTrickset> { Resources.Load<MultiplayerTrickset>("Multiplayer/MultiplayerTrickset1") };
                MultiplayerUtilities.StartMultiplayerLevel(null, level);
                ShowRuntime show = ShowRuntimeManager.CurrentShowRuntime;
                PlayShowUntil(() => show.State != null && show.State.UniqueName == "Trickset");
                // When the trickset time is up the recording is saved and the game goes back to the main menu.
                PlayShowUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && !SceneUtility.IsCurrentlyLoading);

                string folder = MultiplayerUtilities.GetGhostRecordPath(false, level.Tricksets[0].name);
                string[] files = Directory.GetFiles(folder, "*" + MultiplayerUtilities.CurrentPlayerSide + "*json");
                Assert.Single(files);
                var recording = Newtonsoft.Json.JsonConvert.DeserializeObject<GhostTricksetRecording>(File.ReadAllText(files[0]));
                Assert.NotEmpty(recording.TimePoints);
                // The points are where the player's dolphin went (it starts on its side of the pool, away from the origin).
                Assert.Contains(recording.TimePoints, p => p.position.x != 0f);
            });
        }

        [Fact]
        public void TheLeaderboardCollectsTheDayRewardOnceAndItsCoinsAreAdded()
        {
            AcrossADayChange(() =>
            {
                Login();
                Await<UploadPlacementMatchResultsResponse>(() => MultiplayerManager.SubmitPlacementMatches(0));
                // On the day of placement no day has ended yet: nothing to collect.
                Assert.False(Await<CollectRewardResponse>(() => MultiplayerManager.TryCollectReward()).Success);
            }, () =>
            {
                MultiplayerManager.ChangePlayerId(MultiplayerManager.PlayerId);
                StartProgram();
                int coins = LocalPlayer.GetCredits(MoneyType.Coin);

                MultiplayerUtilities.MultiplayerWorld.TryInteraction();
                StepUntil(() => LeaderboardRewardDialog.Instance.gameObject.activeInHierarchy);
                int reward = int.Parse(LeaderboardRewardDialog.Instance.transform.Find("coinRewardLabel").GetComponent<UILabel>().text);
                Assert.True(reward > 0);
                EngineInput.Click(LeaderboardRewardDialog.Instance.transform.Find("closeButton").gameObject);
                EngineLoop.Run(3, 1f / 30f);
                Assert.Equal(coins + reward, LocalPlayer.GetCredits(MoneyType.Coin));

                // The server gives the day's reward once.
                Assert.False(Await<CollectRewardResponse>(() => MultiplayerManager.TryCollectReward()).Success);
            });
        }

        [Fact]
        public void RequestsWithoutALoginAreRefused()
        {
            AsNewDevice(() =>
            {
                bool? found = null;
                MultiplayerManager.GetUserEntry(12345, ok => found = ok);
                StepUntil(() => found.HasValue);
                Assert.False(found.Value);
            });
        }
    }
}
