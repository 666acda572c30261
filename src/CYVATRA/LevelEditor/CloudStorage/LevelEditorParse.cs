/*
 * Stores level-editor levels as "OnlineLevel" objects on a Parse backend and reads them back.
 * Uploads go through PrepareLevelDataForParse, which flattens a SaveData into Parse fields, and
 * every query result comes back through PrepareDataForGame, which rebuilds a SaveData. Each public
 * call starts an async Parse task and reports only through the optional callbacks from its
 * continuation; on a faulted task onFailed gets no error details, and a null callback is simply
 * skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;

namespace CYVATRA.LevelEditor.CloudStorage
{
	public sealed class LevelEditorParse : ILevelEditorCloudStorage
	{
		public void SubmitToCloud(SaveData level, Action<string> onSubmitted = null, Action onFailed = null)
		{
			ParseObject onlineLevel = PrepareLevelDataForParse(level);
			
			Task task = onlineLevel.SaveAsync();
			// Computed before the upload starts, from the level's file name, so the continuation
			// saves back to that same local file.
			string savePath = level.GetSavePath(level.FileName);
			task.ContinueWith(delegate(Task t) {
				if (!t.IsFaulted) {
					// The server-assigned ObjectId is written into the local copy, linking it to
					// its online object.
					level.AlternativeId = onlineLevel.ObjectId;
					level.Save(savePath);
					if(onSubmitted != null)
						onSubmitted(onlineLevel.ObjectId);
				} else {
					if(onFailed != null)
						onFailed();
				}
			});
		}

		public void LoadLevelsByType (LevelType type, Action<SaveData[]> onLoaded = null, Action onFailed = null)
		{
			// Any other LevelType value matches no case, so no callback fires.
			switch(type)
			{
			case LevelType.TopRated:
				LoadTopRatedLevels(onLoaded, onFailed);
				break;
			case LevelType.User:
				LoadUserLevels(onLoaded, onFailed);
				break;
			case LevelType.Latest:
				LoadLatestLevels(onLoaded, onFailed);
				break;
			}
		}

        public void LoadTopRatedLevels(Action<SaveData[]> onLoaded = null, Action onFailed = null)
        {
            // Local time minus seven days: only levels created within the last week, at or below
            // the current game version, sorted by likes with the highest first, at most 30.
            var now = DateTime.Now;
            var lastweek = now.AddDays(-7);
            var query = ParseObject.GetQuery("OnlineLevel")
                .WhereGreaterThanOrEqualTo("createdAt", lastweek)
                .WhereLessThanOrEqualTo("version", Settings.Instance.Version)
                .OrderByDescending("likes")
                .Limit(30);

            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<ParseObject>> t) {
                if(!t.IsFaulted) {
                    List<SaveData> levelDatas = new List<SaveData>();
                    foreach(ParseObject onlineLevel in t.Result) {
                        levelDatas.Add(PrepareDataForGame(onlineLevel));
                    }
                    if(onLoaded != null)
                        onLoaded(levelDatas.ToArray());
                } else {
                    if(onFailed != null)
                        onFailed();
                }
            });
        }

        public void LoadLatestLevels(Action<SaveData[]> onLoaded = null, Action onFailed = null)
        {
            // Same version filter and 30-result cap as top rated, but newest first with no date
            // window.
            var query = ParseObject.GetQuery("OnlineLevel")
                .WhereLessThanOrEqualTo("version", Settings.Instance.Version)
                .OrderByDescending("createdAt")
                .Limit(30);

            query.FindAsync().ContinueWith(delegate (Task<IEnumerable<ParseObject>> t) {
                if(!t.IsFaulted) {
                    List<SaveData> levelDatas = new List<SaveData>();
                    foreach(ParseObject onlineLevel in t.Result) {
                        levelDatas.Add(PrepareDataForGame(onlineLevel));
                    }
                    if(onLoaded != null)
                        onLoaded(levelDatas.ToArray());
                } else {
                    if(onFailed != null)
                        onFailed();
                }
            });
        }
		
		public void LoadUserLevels(Action<SaveData[]> onLoaded = null, Action onFailed = null)
		{
			var deviceIds = Settings.Instance.DeviceIds;
			string[] deviceIdsArray = deviceIds.ToArray();

			// Matches levels whose creator is any of this player's device IDs; unlike the other
			// list queries it sets no Limit.
			var query = ParseObject.GetQuery("OnlineLevel")
                .WhereContainedIn("creator", deviceIdsArray)
    		    .OrderByDescending("createdAt");

			query.FindAsync().ContinueWith(delegate (Task<IEnumerable<ParseObject>> t) {
				if(!t.IsFaulted) {
					List<SaveData> levelDatas = new List<SaveData>();
					foreach(ParseObject onlineLevel in t.Result) {
						levelDatas.Add(PrepareDataForGame(onlineLevel));
					}
					if(onLoaded != null)
						onLoaded(levelDatas.ToArray());
				} else {
					if(onFailed != null)
						onFailed();
				}
			});
		}

        public void LoadLevelById(string id, Action<SaveData> onLoaded = null, Action onFailed = null)
        {
            // Matches the "levelname" field, which holds SaveData.Id, not the Parse ObjectId.
            var query = ParseObject.GetQuery("OnlineLevel").WhereEqualTo("levelname", id);
            query.FirstAsync().ContinueWith(delegate(Task<ParseObject> t) {
                if (!t.IsFaulted) {
                    ParseObject onlineLevel = t.Result;
                    SaveData levelData = PrepareDataForGame(onlineLevel);

                    if (onLoaded != null) {
                        onLoaded(levelData);
                    }
                } else {
                    if (onFailed != null) {
                        onFailed();
                    }
                }
            });
        }

		public void IncrementValuesById(string id, Dictionary<string, int> values, Action onSubmitted = null, Action onFailed = null)
		{
			// Here id is the Parse ObjectId, unlike LoadLevelById; the object is built without
			// fetching it.
			ParseObject onlineLevel = ParseObject.CreateWithoutData("OnlineLevel", id);
            foreach (var kvp in values) {
                // Increments are applied on the server, so the current value isn't needed; for
                // example, {"likes": 1} adds one like. An empty dictionary still triggers a save.
                onlineLevel.Increment(kvp.Key, kvp.Value);
            }

			onlineLevel.SaveAsync().ContinueWith(task => {
				if (!task.IsFaulted) {
					if (onSubmitted != null)
						onSubmitted();
				} else {
					if (onFailed != null)
						onFailed();
				}
			});
		}
	
		private ParseObject PrepareLevelDataForParse(SaveData level)
		{
			ParseObject onlineLevel = new ParseObject("OnlineLevel");
			ArrayList tricksetArrayList = new ArrayList();
			// Copies each trickset, a list of string dictionaries, into nested ArrayLists so
			// MiniJSON can encode it; the whole structure is stored as one JSON string, not as a
			// Parse array.
			for(int i = 0; i < level.Tricksets.Count; i++){
				ArrayList array = new ArrayList();
				List<Dictionary<string, string>> entry = level.Tricksets[i];
				for(int j = 0; j < entry.Count; j++)
				{
					array.Add(entry[j]);
				}
				tricksetArrayList.Add(array);
			}
			string tricksets = MiniJSON.jsonEncode(tricksetArrayList);

			onlineLevel["tricksets"] = tricksets;
			onlineLevel["data"] = level.Data;
			onlineLevel["fileName"] = level.FileName;
			onlineLevel["mostUsedTrickId"] = level.MostUsedTrickId;
			onlineLevel["likes"] = level.Likes;
			onlineLevel["creator"] = level.Creator;
			// Stored as an integer so the version filters in the load queries compare numerically;
			// a version such as "12" becomes 12, and a non-numeric string makes int.Parse throw
			// before anything is sent.
			onlineLevel["version"] = int.Parse(level.Version);
			onlineLevel["levelname"] = level.Id;
			return onlineLevel;
		}
		
		private SaveData PrepareDataForGame(ParseObject onlineLevel)
		{
			SaveData levelData = new SaveData();
            // Reverses the JSON encoding from PrepareLevelDataForParse back into a list of lists
            // of string dictionaries.
            ArrayList readTricksets = MiniJSON.jsonDecode(onlineLevel.Get<string>("tricksets")) as ArrayList;
            List<List<Dictionary<string, string>>> tricksetList = new List<List<Dictionary<string, string>>>();
            for (int i = 0; i < readTricksets.Count; i++)
            {
                List<Dictionary<string, string>> tricksetListIndex = new List<Dictionary<string, string>>();
                var arrayList = readTricksets[i] as ArrayList;
                for (int j = 0; j < arrayList.Count; j++) {
                    object trick = arrayList[j];
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    // An entry that isn't a dictionary still adds an empty dictionary, so trick
                    // positions within the trickset stay aligned.
                    if (typeof(IDictionary).IsAssignableFrom(trick.GetType())) {
                        IDictionary dicEntry = trick as IDictionary;
                        foreach (var key in dicEntry.Keys) {
                            // Decoded values are turned into strings, so a number 3 comes back as
                            // "3".
                            dict.Add(key.ToString(), dicEntry[key].ToString());
                        }
                    }
                    tricksetListIndex.Add(dict);
                }
                tricksetList.Add(tricksetListIndex);
            }
            levelData.Tricksets = tricksetList;
			levelData.Data = onlineLevel.Get<Dictionary<string, object>>("data");
			levelData.FileName = onlineLevel.Get<string>("fileName");
			levelData.Id = onlineLevel.Get<string>("levelname");
			levelData.AlternativeId = onlineLevel.ObjectId;
			levelData.MostUsedTrickId = onlineLevel.Get<int>("mostUsedTrickId");
			levelData.Likes = onlineLevel.Get<int>("likes");
			// Anything loaded from the cloud counts as already submitted.
			levelData.Submitted = true;
			levelData.Creator = onlineLevel.Get<string>("creator");
			levelData.Version = onlineLevel.Get<int>("version").ToString();
			// The server creation time is kept as DateTime.ToBinary's long encoding.
			levelData.Created = onlineLevel.CreatedAt.Value.ToBinary();
			return levelData;
		}
	}
}
