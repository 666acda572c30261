/*
 * Static helpers and shared state for multiplayer: which side the local player is on, the data of
 * both players, the cached multiplayer world and whether ghosts are on. It also picks a daily
 * level, keeps a persistent guest username, computes coin rewards, and saves or loads ghost
 * recordings as binary files under the app's persistent data folder. The collect-message helpers
 * spawn pooled prefabs that fly from one point to another. The coroutine variant waits until every
 * spawned message has landed before it reports completion.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using elbeRo.Audio;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Serialization;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.Game;
using CYVATRA.Level;
using CYVATRA.Multiplayer.World;
using CYVATRA.Show;
using CYVATRA.World;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
    public static class Utilities
    {
        private static bool ghostEnabled = true;

        private static Side currentPlayerSide;

        /// <summary>
        /// Filled on the first read of MultiplayerWorld with the first world of that type in the
        /// database; if there is none it stays null, so the lookup repeats on each read.
        /// </summary>
        private static MultiplayerWorld cachedWorld = null;

        public static Side CurrentPlayerSide
        {
            get { return currentPlayerSide; }
            set { currentPlayerSide = value; }
        }

        public static PlayerData LeftPlayer { get; set; }

        public static PlayerData RightPlayer { get; set; }

        public static MultiplayerWorld MultiplayerWorld { get
            {
                if(cachedWorld == null)
                    cachedWorld = WorldDatabase.GetWorldsOfType<MultiplayerWorld>().FirstOrDefault();

                return cachedWorld;
            } }

        public static int CurrentMultiplayerLevelIndex
        {
            get
            {
                // Defaults to -1 when nothing is stored yet.
                int value = PlayerPrefsManager.GetInt("CurrentMultiplayerLevel", -1);

                // Reading this property is what advances the level. The first read ever counts as
                // a new day, because the stored last day defaults to DateTime.MinValue, so -1
                // becomes 0. On each later day the index moves up by one and wraps: with 5 levels,
                // 4 becomes 0.
                if (IsNewDay())
                {
                    value += 1;

                    if(value >= Utilities.MultiplayerWorld.LevelDataList.Count)
                    value = 0;

                    PlayerPrefsManager.SetInt("CurrentMultiplayerLevel", value);
                }
                 return value;
            }
        }

        public static string Username
        {
            get
            {
                // The name is generated once and stored, so later reads return the same one.
                string username = PlayerPrefsManager.GetString(@"MultiplayerUsername", string.Empty);

                if (string.IsNullOrEmpty(username))
                {
                    username = GenerateRandomUsername();
                    PlayerPrefsManager.SetString(@"MultiplayerUsername", username);
                }

                return username;
            }
        }

        public static bool GhostEnabled { get { return ghostEnabled; } set { ghostEnabled = value; } }


        public static int GetMatchCoinReward(Score.MatchResult result)
        {
            switch(result)
            {
                case Score.MatchResult.Win:
                    return Settings.MatchReward;
                case Score.MatchResult.Draw:
                    // Integer division: a reward of 500 gives 250 for a draw, and 501 also gives
                    // 250.
                    return Settings.MatchReward / 2;
                case Score.MatchResult.Fail:
                    return 0;
            }

            return 0;
        }

        public static string GenerateRandomUsername()
        {
            // The arguments are passed maximum first; the result ranges from 10000000 to 99999998,
            // so the name always ends in eight digits.
            return "Guest" + (LongBetween(99999999, 10000000).ToString());
        }

        static long LongBetween(long maxValue, long minValue)
        {
            // Seeded from the current clock ticks cast to int, so each call builds a fresh
            // generator.
            System.Random random = new System.Random((int)DateTime.Now.Ticks);

            return (long)Math.Round(random.NextDouble() * (maxValue - minValue - 1)) + minValue;
        }


        private static bool IsNewDay()
        {
            DateTime lastPlayedDay = PlayerPrefsManager.GetObject("LastPlayedDay_Multiplayer", DateTime.MinValue);
            DateTime now = DateTime.Today;

            // A stored day from an earlier year, or with a smaller day of the year, counts as new.
            // Today is saved at once, so only the first check on a given day returns true.
            if (lastPlayedDay.DayOfYear < now.DayOfYear || lastPlayedDay.Year < now.Year)
            {
                lastPlayedDay = now;
                PlayerPrefsManager.SetObject("LastPlayedDay_Multiplayer", now);

                return true;
            }
            else
                return false;
        }

        public static string GetGhostSavePath()
        {
            string directory = Path.Combine(Application.persistentDataPath, "Ghosts");
            return directory;
        }

        /// <summary>
        /// Returns only the file name, not the full path. Without overwrite, if ghost.bytes exists
        /// the numbering starts at 2: ghost_2.bytes, then ghost_3.bytes, and so on until a free
        /// name is found.
        /// </summary>
        public static string GetAvailableFilename(string path, string filename, bool overwrite)
        {
            string wholeFilename = filename + ".bytes";

            if (!overwrite)
            {
                int index = 1;

                while (File.Exists(Path.Combine(path, wholeFilename)))
                {
                    index++;

                    wholeFilename = filename + "_" + index + ".bytes";
                }
            }

            return wholeFilename;
        }

        public static void SaveNewGhostData(GhostData ghost, string filename, string customPath = null, bool overwrite = false)
        {
            // A null or empty custom path falls back to the Ghosts folder, which is created if it
            // does not exist.
            string directory = !string.IsNullOrEmpty(customPath) ? customPath : GetGhostSavePath();

            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }

            filename = GetAvailableFilename(directory, filename, overwrite);

            // From here on, directory holds the full file path rather than the folder.
            directory = Path.Combine(directory, filename);

            BinaryFormatter bf = new BinaryFormatter();
            // The path-based load sets the same binder type, so saving and loading from disk
            // resolve types the same way.
            bf.Binder = new CustomSerializationBinder();
            FileStream dataStream = File.Create(directory);
            bf.Serialize(dataStream, ghost);
            dataStream.Close();

            Debug.Log(@"Saved ghost data to: " + directory);

        }

        public static GhostData LoadGhostData(string loadPath)
        {
            // Only existing files whose extension contains .bytes are read; anything else logs an
            // error and returns null.
            if (File.Exists(loadPath) && Path.GetExtension(loadPath).Contains(@".bytes"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new CustomSerializationBinder();
                FileStream dataStream = File.Open(loadPath, FileMode.Open);
                GhostData data = (GhostData)bf.Deserialize(dataStream);
                dataStream.Close();

                return data;
            }

            Debug.LogError("Couldn't load ghost data for level: " + loadPath);


            return null;
        }

        public static GhostData LoadGhostData(TextAsset ghostFile)
        {
            // Unity's object truth test: a null or destroyed asset returns null.
            if (ghostFile)
            {
                MemoryStream memStream = new MemoryStream(ghostFile.bytes);
                BinaryFormatter binForm = new BinaryFormatter();
                // The as cast yields null if the stream holds some other type.
                return binForm.Deserialize(memStream) as GhostData;
            }
           
            return null;

        }

        public static void ClearSavedGhostData()
        {
            // Removes the default Ghosts folder and everything in it; ghosts saved to a custom
            // path are not touched.
            var directory = Path.Combine(Application.persistentDataPath, "Ghosts");

            if (System.IO.Directory.Exists(directory))
            {
                var di = new DirectoryInfo(directory);
                di.Delete(true);
            }
        }

        public static void ShowItemCollectMessage(CollectMessage prefab, Transform parent, AudioObject sound, AudioObject endSound, Vector3 from, Vector3 to, Action onCompleted = null)
        {
            var go = GameObjectPool.Instantiate(prefab.gameObject, parent, from, scale: prefab.transform.localScale);
            go.SetActive(true);

            CollectMessage message = go.GetComponent<CollectMessage>();
            message.DropOut(from, to, sound, endSound, onCompleted);
        }

        public static IEnumerator ShowItemsCollectMessage(CollectMessage prefab, Transform parent, int count, AudioObject sound, AudioObject endSound, Vector3 from, Vector3 to, float time = 1, Action onUpdate = null, Action onCompleted = null)
        {
            // Messages are spread evenly: with a time of 1 and a count of 4, one starts every 0.25
            // seconds.
            var interval = time / count;
            var completed = 0;

            for (int i=0; i<count; i++)
            {
                ShowItemCollectMessage(prefab, parent, sound, endSound, from, to, onCompleted: () =>
                {
                    if (onUpdate != null)
                        onUpdate();

                    completed++;
                });

                yield return new WaitForSeconds(interval);
            }

            // Spawning ends before the messages land, so the coroutine waits frame by frame until
            // every completion callback has run. With a count of 0 it finishes at once.
            while(completed < count)
            {
                yield return null;
            }

            if (onCompleted != null)
                onCompleted();

            yield break;
        }

    }
}
