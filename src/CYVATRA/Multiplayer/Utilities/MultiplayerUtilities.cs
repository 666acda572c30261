/*
 * Static helpers for multiplayer matches: choosing today's level, filling a shared level template
 * with tricksets, building a random ghost opponent from JSON resources, working out coin rewards
 * from Settings, and reading or writing ghost JSON files on disk. Shared state is static: the
 * current player side, which decides the ghost's opposite side; the ghost toggle; and a lazily
 * cached MultiplayerWorld. The day marker and level index persist through PlayerPrefsManager. A
 * match starts through StartMultiplayerLevel, which builds the level, picks a ghost with one
 * recording per trickset, hands it to GhostManager and only then starts the level. A coroutine at
 * the end animates a batch of collect messages and reports when all are done.
 */
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Localization;
using CYVATRA.Game;
using CYVATRA.Level;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.World;
using CYVATRA.Show;
using CYVATRA.Show.Tricks;
using CYVATRA.World;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Random = UnityEngine.Random;
using elbeRo.Extensions;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.Legacy.NGUIExtensions.Base;

namespace CYVATRA.Multiplayer.Utilities
{
    public static class MultiplayerUtilities
    {
        /// <summary>
        /// GetRandomGhost places the ghost on the opposite side of this value; the backing field
        /// holds the enum's default value until something assigns it.
        /// </summary>
        public static Side CurrentPlayerSide
        {
            get { return currentPlayerSide; }
            set { currentPlayerSide = value; }
        }


        public static PlayerData LeftPlayer { get; set; }
        public static PlayerData RightPlayer { get; set; }


        /// <summary>
        /// Looked up once from WorldDatabase and kept in cachedWorld; if no MultiplayerWorld exists
        /// the result stays null and the lookup repeats on every access.
        /// </summary>
        public static MultiplayerWorld MultiplayerWorld
        {
            get
            {
                if (cachedWorld == null)
                {
                    cachedWorld = WorldDatabase.GetWorldsOfType<MultiplayerWorld>().FirstOrDefault();
                }

                return cachedWorld;
            }
        }

        /// <summary>
        /// The index of today's level in the multiplayer world; moves on by one on each new day.
        /// </summary>
        public static int CurrentMultiplayerLevelIndex
        {
            // Reading has side effects: the first read on a new day advances the stored index,
            // wraps it at the world's level count and saves it, so later reads that day return the
            // same value. The stored default is -1, so the very first read yields 0; with 5 levels
            // a stored 4 becomes 5, which wraps to 0.
            get
            {
                int value = PlayerPrefsManager.GetInt("CurrentMultiplayerLevel", -1);

                if (IsNewDay())
                {
                    value += 1;

                    if (value >= MultiplayerWorld.LevelDataList.Count)
                        value = 0;

                    PlayerPrefsManager.SetInt("CurrentMultiplayerLevel", value);
                }
                return value;
            }
        }

        public static bool GhostEnabled
        {
            get { return ghostEnabled; }
            set { ghostEnabled = value; }
        }

        /// <summary>
        /// Win pays the full league reward from GetMatchReward, Draw half by integer division (75
        /// becomes 37), and Fail or any other result nothing.
        /// </summary>
        public static int GetMatchCoinReward(MatchResult result)
        {
            int reward = GetMatchReward(MultiplayerManager.PlayerLeague);

            switch (result)
            {
                case MatchResult.Win:
                    return reward;
                case MatchResult.Draw:
                    return reward / 2;
                case MatchResult.Fail:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// League None pays 0 without consulting Settings; otherwise rank is clamped into the
        /// league's rewards array. With rewards {300, 200, 100}, rank 7 pays 100 and rank -1 pays
        /// 300.
        /// </summary>
        public static int GetBonusAmount(LeagueType league, int rank = 0)
        {
            if (league == LeagueType.None)
            {
                return 0;
            }

            Settings.RewardMapping reward = Settings.MatchBonusRewards.FirstOrDefault(m => m.league == league);
            return reward.rewards[Mathf.Clamp(rank, 0, reward.rewards.Length - 1)];
        }

        /// <summary>
        /// Only rewards[0] of the first mapping whose league matches is read, so later entries for
        /// the same league are ignored; called without a league it reads the None entry.
        /// </summary>
        public static int GetMatchReward(LeagueType league = LeagueType.None)
        {
            return Settings.MatchRewards.FirstOrDefault(m => m.league == league).rewards[0];
        }

        // starts the daily arena from level selection
        public static void StartMultiplayerLevel(GhostData opponent = null, MultiplayerLevelData level = null)
        {
            // With no explicit level the current daily level is built; a WorldId below 1 is forced
            // to world 1 with a regular show before the lookup, and IsRegularShow picks the
            // regular or event arena in GetMultiplayerLevel.
            if (level == null)
            {
                if(MultiplayerManager.CurrentDailyLevel.WorldId < 1)
                {
                    MultiplayerManager.CurrentDailyLevel.WorldId = 1;
                    MultiplayerManager.CurrentDailyLevel.IsRegularShow = true;
                }

                level = GetMultiplayerLevel(MultiplayerManager.CurrentDailyLevel.Level, MultiplayerManager.CurrentDailyLevel.WorldId, MultiplayerManager.CurrentDailyLevel.IsRegularShow);
            }


            // When no opponent is passed one is generated for this level, and it can still be null
            // if no ghost metadata exists; the ghost is handed to GhostManager before
            // LevelManager.StartLevel runs.
            if(level != null)
            {
                if (opponent == null)
                {
                    opponent = GetRandomGhost(level);
                }

                GhostManager.UpdateGhostData(opponent);
                LevelManager.StartLevel(level);
            }
            else
            {
                Debug.LogError("no level found");
            }
        }

        /// <summary>
        /// Builds an opponent from one randomly chosen metadata file plus one random recording per
        /// level trickset, all for the side opposite the current player (Left gives Right, anything
        /// else gives Left). Returns null when no metadata asset exists.
        /// </summary>
        public static GhostData GetRandomGhost(MultiplayerLevelData level)
        {
            Side ghostSide = (CurrentPlayerSide == Side.Left) ? Side.Right : Side.Left;
            GhostMetaData metaData = GetRandomGhostMetaData();

            if(metaData != null)
            {
                GhostData ghostData = new GhostData();
                ghostData.Side = ghostSide;
                ghostData.Username = metaData.Username;
                ghostData.Speed = metaData.Speed;
                ghostData.AirTime = metaData.AirTime;
                ghostData.Equip = metaData.Equip;
                ghostData.CostumeId = metaData.CostumeId;
                ghostData.TricksetData = GetGhostTricksetData(level.tricksets, ghostSide);

                return ghostData;
            }

            return null;
        }

        /// <summary>
        /// Fills the Settings daily template with tricksetNumber random MultiplayerTrickset ids and
        /// returns that same template object, so each call replaces the tricksets of any level
        /// obtained earlier the same way; unlike GetMultiplayerLevel it leaves the arena settings
        /// untouched.
        /// </summary>
        public static MultiplayerLevelData GenerateRandomMultiplayerLevel(int tricksetNumber)
        {
            MultiplayerLevelData level = Settings.DailyLevelDataTemplate;
            level.Tricksets.Clear();

            List<string> randomTricksetIds = TricksetDatabase.GetRandomTricksetIds<MultiplayerTrickset>(tricksetNumber);

            Debug.LogWarning("random ids count " + randomTricksetIds.Count);

            level.Tricksets = TricksetDatabase.GetTricksetsWithIds<AbstractTrickset>(randomTricksetIds);

            return level;
        }

        /// <summary>
        /// Reuses the template the same way as GenerateRandomMultiplayerLevel, but with the given
        /// trickset ids and the arena of the chosen world: isDailyArena true selects the
        /// RegularShow arena, false the EventShow arena. The world is cast with as, so a world that
        /// is not a LevelWorld gives null here.
        /// </summary>
        private static MultiplayerLevelData GetMultiplayerLevel(List<string> tricksetIds, 
            int worldIndex = 1, bool isDailyArena = true)
        {
            MultiplayerLevelData level = Settings.DailyLevelDataTemplate;
            level.Tricksets.Clear();
            level.Tricksets = TricksetDatabase.GetTricksetsWithIds<AbstractTrickset>(tricksetIds);
            LevelWorld world = WorldDatabase.GetWorld(worldIndex) as LevelWorld;
            ArenaSettings arenaSettings = world.GetArenaByType(isDailyArena ? ShowType.RegularShow : ShowType.EventShow);
            level.UpdateArenaSettings(arenaSettings);

            return level;
        }

        /// <summary>
        /// Loads every TextAsset under a Resources folder named GhostMetaData and deserializes one
        /// picked uniformly at random; the integer Random.Range excludes its upper bound, so
        /// indices run from 0 to Length-1. Logs an error and returns null when there are none.
        /// </summary>
        public static GhostMetaData GetRandomGhostMetaData()
        {
            UnityEngine.Object[] loadedObjects = Resources.LoadAll("GhostMetaData", typeof(TextAsset));

            if (loadedObjects.Length > 0)
            {
                TextAsset ghostData = (TextAsset)loadedObjects[Random.Range(0, loadedObjects.Length)];

                return JsonConvert.DeserializeObject<GhostMetaData>(ghostData.text);
            }
            else
            {
                Debug.LogError("No meta data found!");
            }

            return null;
        }

        /// <summary>
        /// Picks one random recording per trickset in list order; a trickset with no recordings for
        /// the side is logged and skipped, so the result can be shorter than the input, and its
        /// positions then no longer line up with the trickset list.
        /// </summary>
        private static List<GhostTricksetRecording> GetGhostTricksetData(List<AbstractTrickset> tricksetList, Side side)
        {
            List<GhostTricksetRecording> tricksetData = new List<GhostTricksetRecording>();

            for (int i = 0; i < tricksetList.Count; i++)
            {
                AbstractTrickset trickset = tricksetList[i];
                List<GhostTricksetRecording> recordings = GetAllTricksetRecordings(trickset, side);

                if(recordings.Count > 0)
                {
                    tricksetData.Add(recordings[UnityEngine.Random.Range(0, recordings.Count)]);
                }
                else
                {
                    Debug.LogError("Can't find recordings for " + trickset.name);
                }
            }

            return tricksetData;
        }
        
        /// <summary>
        /// Returns all recorded trickset recordings for the side
        /// </summary>
        public static List<GhostTricksetRecording> GetAllTricksetRecordings(AbstractTrickset trickset, Side side)
        {
            List<GhostTricksetRecording> recordingList = new List<GhostTricksetRecording>();
            // Recordings are TextAssets under Resources/TricksetData/<trickset name>, the layout
            // GetGhostRecordPath builds; only assets whose name contains the side's name (Left or
            // Right) pass the ContainsIgnoreCase filter, and each one is deserialized as JSON. No
            // match gives an empty list.
            UnityEngine.Object[] loadedObjects = Resources.LoadAll("TricksetData/" + trickset.name, typeof(TextAsset));

            List<UnityEngine.Object> recordingCollection = loadedObjects.ToList();
            recordingCollection.RemoveAll(o => !o.name.ContainsIgnoreCase(side.ToString()));

            if (recordingCollection.Count > 0)
            {
                for (int i = 0; i < recordingCollection.Count; i++)
                {
                    recordingList.Add(JsonConvert.DeserializeObject<GhostTricksetRecording>(((TextAsset)recordingCollection[i]).text));
                }
            }
            
            return recordingList;
        }

        /// <summary>
        /// League None and any value not listed fall back to the no-league text.
        /// </summary>
        public static string GetLocalizedLeague(LeagueType league)
        {
            switch (league)
            {
                case LeagueType.Bronze:
                    return Localizer.Get(Settings.BronzeLeagueLoca);

                case LeagueType.Silver:
                    return Localizer.Get(Settings.SilverLeagueLoca);

                case LeagueType.Gold:
                    return Localizer.Get(Settings.GoldLeagueLoca);

                default:
                case LeagueType.None:
                    return Localizer.Get(Settings.NoLeagueLoca);
            }
        }

        /// <summary>
        /// Any league not listed, None included, shows the bronze icon.
        /// </summary>
        public static SerializedSprite GetLeagueIcon(LeagueType league)
        {
            switch (league)
            {
                case LeagueType.Bronze:
                    return Settings.BronzeIcon;

                case LeagueType.Silver:
                    return Settings.SilverIcon;

                case LeagueType.Gold:
                    return Settings.GoldIcon;

                default:
                    return Settings.BronzeIcon;
            }
        }

        /// <summary>
        /// rank is zero-based: 0, 1 and 2 map to the first three places, and every other value,
        /// negative ones included, maps to the generic icon.
        /// </summary>
        public static SerializedSprite GetBonusRewardIcon(int rank)
        {
            switch (rank)
            {
                case 0:
                    return Settings.BonusIcon1st;

                case 1:
                    return Settings.BonusIcon2nd;

                case 2:
                    return Settings.BonusIcon3rd;

                default:
                    return Settings.BonusIconOther;
            }
        }
        
        /// <summary>
        /// LongBetween takes the maximum first; the result is an eight-digit number from 10000000
        /// to 99999998.
        /// </summary>
        public static string GenerateRandomUsername()
        {
            return "Guest" + LongBetween(99999999, 10000000);
        }

        /// <summary>
        /// Scales NextDouble, which lies in [0, 1), by maxValue - minValue - 1, rounds, and adds
        /// minValue: 89999998 times at most just under 1 rounds to 89999998, plus 10000000. Each
        /// call seeds a new System.Random from the current tick count cast to int.
        /// </summary>
        private static long LongBetween(long maxValue, long minValue)
        {
            System.Random random = new System.Random((int)DateTime.Now.Ticks);
            return (long)Math.Round(random.NextDouble() * (maxValue - minValue - 1)) + minValue;
        }

        /// <summary>
        /// Returns true and stores today as the last played day when the stored day of year or year
        /// is earlier than today's, so only the first call per day returns true. The year test
        /// catches the turn of the year, where Dec 31 to Jan 1 lowers the day of year. With nothing
        /// stored, DateTime.MinValue lies in year 1, so the first call ever returns true.
        /// </summary>
        private static bool IsNewDay()
        {
            DateTime _lastPlayedDate = PlayerPrefsManager.GetDateTime("LastPlayedDay_Multiplayer", DateTime.MinValue);
            DateTime _currentDate = DateTime.Today;

            if (_lastPlayedDate.DayOfYear < _currentDate.DayOfYear || _lastPlayedDate.Year < _currentDate.Year)
            {
                _lastPlayedDate = _currentDate;
                PlayerPrefsManager.SetDateTime("LastPlayedDay_Multiplayer", _currentDate);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the whole Ghosts folder under persistentDataPath together with its contents;
        /// does nothing when the folder does not exist.
        /// </summary>
        public static void ClearSavedGhostData()
        {
            string directory = GetGhostSavePath();

            if (Directory.Exists(directory))
            {
                new DirectoryInfo(directory).Delete(true);
            }
        }

        public static string GetGhostSavePath()
        {
            string root = Path.Combine(Application.persistentDataPath, "Ghosts");

            return root;
        }

        /// <summary>
        /// Builds Multiplayer/Resources/TricksetData/&lt;tricksetName&gt; under
        /// Application.dataPath or persistentDataPath; this matches the Resources path that
        /// GetAllTricksetRecordings loads from.
        /// </summary>
        public static string GetGhostRecordPath(bool fromDataPath, string tricksetName)
        {
            string path = string.Empty;

            if (fromDataPath)
            {
                path = Path.Combine(Application.dataPath, "Multiplayer");
            }
            else
            {
                path = Path.Combine(Application.persistentDataPath, "Multiplayer");
            }

            path = Path.Combine(path, "Resources");
            path = Path.Combine(path, "TricksetData");
            path = Path.Combine(path, tricksetName);

            return path;
        }

        /// <summary>
        /// With overwrite the name is simply filename.json. Otherwise a two-digit counter starting
        /// at 01 is appended and raised until no such file exists in path: run becomes run_01.json,
        /// or run_03.json if _01 and _02 exist. Past 99 the counter grows to three digits. Only the
        /// name is returned, not the full path.
        /// </summary>
        public static string GetAvailableFilename(string path, string filename, bool overwrite)
        {
            string fullFileName = filename + ".json";

            if (!overwrite)
            {
                int index = 1;
                fullFileName = filename + "_" + index.ToString("D2") + ".json";
                while (File.Exists(Path.Combine(path, fullFileName)))
                {
                    index++;
                    fullFileName = filename + "_" + index.ToString("D2") + ".json";
                }
            }

            return fullFileName;
        }

        /// <summary>
        /// A null or empty customPath saves under GetGhostSavePath, and the folder is created if
        /// needed. File.CreateText replaces an existing file of the same name, which only happens
        /// when overwrite is true. The ghost is written as indented JSON.
        /// </summary>
        public static void SaveNewGhostData(GhostData ghostData, string filename, string customPath = null, bool overwrite = false)
        {
            string fullPath = (!string.IsNullOrEmpty(customPath)) ? customPath : GetGhostSavePath();

            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
            }

            filename = GetAvailableFilename(fullPath, filename, overwrite);
            fullPath = Path.Combine(fullPath, filename);

            using (StreamWriter streamWriter = File.CreateText(fullPath))
            {
                JsonSerializer jsonSerializer = new JsonSerializer();
                jsonSerializer.Formatting = Formatting.Indented;
                jsonSerializer.Serialize(streamWriter, ghostData);
            }

            Debug.Log("Saved ghost data to: " + fullPath);
        }

        /// <summary>
        /// Works like SaveNewGhostData, but always picks a fresh numbered name, so an existing
        /// recording is never replaced; the caller supplies both folder and base name.
        /// </summary>
        public static void SaveGhostTricksetRecording(GhostTricksetRecording recording, string fileName, string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            fileName = GetAvailableFilename(path, fileName, false);
            path = Path.Combine(path, fileName);

            using (StreamWriter streamWriter = File.CreateText(path))
            {
                JsonSerializer jsonSerializer = new JsonSerializer();
                jsonSerializer.Formatting = Formatting.Indented;
                jsonSerializer.Serialize(streamWriter, recording);
            }
        }

        /// <summary>
        /// Accepts a path only if the file exists and its extension contains .json, then
        /// deserializes the whole file; otherwise it logs an error and returns null.
        /// </summary>
        public static GhostData LoadGhostData(string loadPath)
        {
            if (File.Exists(loadPath) && Path.GetExtension(loadPath).Contains(".json"))
            {
                return JsonConvert.DeserializeObject<GhostData>(File.ReadAllText(loadPath));
            }
            else
            {
                Debug.LogError("Couldn't load ghost data for level: " + loadPath);
            }

            return null;
        }

        /// <summary>
        /// Unity's object truth test makes a missing or destroyed TextAsset return null, without
        /// the error log the path overload writes.
        /// </summary>
        public static GhostData LoadGhostData(TextAsset ghostFile)
        {
            if (ghostFile)
            {
                return JsonConvert.DeserializeObject<GhostData>(ghostFile.text);
            }

            return null;
        }

        /// <summary>
        /// Takes a message object from GameObjectPool at from, using the prefab's local scale,
        /// activates it, optionally swaps its image, and starts DropOut toward to; onCompleted is
        /// passed on to DropOut.
        /// </summary>
        public static void ShowItemCollectMessage(CollectMessage prefab, Transform parent, AudioObject sound, AudioObject endSound, Vector3 from, Vector3 to, SerializedSprite customSprite = null, Action onCompleted = null)
        {
            GameObject go = GameObjectPool.Instantiate(prefab.gameObject, parent, from, scaleTo: prefab.transform.localScale);
            go.SetActive(true);

            CollectMessage collectMessage = go.GetComponent<CollectMessage>();

            if (customSprite != null)
            {
                collectMessage.Image.ApplySerializedSprite(customSprite);
            }

            collectMessage.DropOut(from, to, sound, endSound, onCompleted);
        }

        /// <summary>
        /// Coroutine that spawns count messages time / count seconds apart (time 1 and count 4 give
        /// 0.25 s), calls onUpdate as each one completes, then waits frame by frame until every
        /// message has called back before firing onCompleted. With count 0 the float division gives
        /// infinity without an error, nothing spawns and onCompleted fires at once.
        /// </summary>
        public static IEnumerator ShowItemsCollectMessage(CollectMessage prefab, Transform parent, int count, AudioObject sound, AudioObject endSound, Vector3 from, Vector3 to, float time = 1f, SerializedSprite customSprite = null, Action onUpdate = null, Action onCompleted = null)
        {
            float interval = time / count;
            int completed = 0;

            for (int i = 0; i < count; i++)
            {
                ShowItemCollectMessage(prefab, parent, sound, endSound, from, to, customSprite, () =>
                {
                    if (onUpdate != null)
                    {
                        onUpdate();
                    }

                    // completed is shared with every callback through the closure; the wait loop
                    // below ends only once all count callbacks have run.
                    completed++;
                });
                yield return new WaitForSeconds(interval);
            }

            while (completed < count)
            {
                yield return null;
            }

            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        private static CYVATRA.Show.Side currentPlayerSide;

        /// <summary>
        /// Ghost opponents are enabled until something sets GhostEnabled to false.
        /// </summary>
        private static bool ghostEnabled = true;

        private static MultiplayerWorld cachedWorld;
    }
}
