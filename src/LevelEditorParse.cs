/*
 * Implements cloud storage for level editor levels on Parse, storing each level as an
 * "OnlineLevel" object. Uploads go through PrepareLevelDataForParse and downloads through
 * PrepareDataForGame; these turn the nested trickset lists into a JSON string and back, while the
 * other fields map one to one. Each public method starts an asynchronous Parse call. It then
 * reports through the optional success or onFailed callback from the task continuation, so callers
 * get results after the method has returned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Parse;

public class LevelEditorParse : ILevelEditorCloudStorage {

    public void SubmitToCloud(LevelEditorSaveData level, Action<string> onSubmitted = null, Action onFailed = null)
    {
        ParseObject onlineLevel = PrepareLevelDataForParse(level);
        Task subTask = onlineLevel.SaveAsync();

        // On success, the level takes the server-assigned objectId as its Id and is saved again
        // under its FileName before the callback receives that id.
        subTask.ContinueWith(t => {
            if(!t.IsFaulted) {
                level.Id = onlineLevel.ObjectId;
                level.Save(level.FileName);
                
                if(onSubmitted != null) onSubmitted.Invoke(onlineLevel.ObjectId);
            } else {
                if(onFailed != null) onFailed.Invoke();
            }
        });
    }

    public void LoadFromCloud(string id, Action<LevelEditorSaveData> onLoaded = null, Action onFailed = null)
    {
        // Fetches the object by id with GetAsync and converts it like the other loads.
        var query = ParseObject.GetQuery("OnlineLevel");
        query.GetAsync(id).ContinueWith (t => {
            if(!t.IsFaulted) {
                var onlineLevel = t.Result;
                LevelEditorSaveData level = PrepareDataForGame(onlineLevel);
                if(onLoaded != null) onLoaded.Invoke(level);
            } else {
                if(onFailed != null) onFailed.Invoke();
            }
        });
    }

    /// <summary>
    /// Returns up to 30 levels created within the month before now, most liked first.
    /// </summary>
    public void LoadTopRatedLevels(Action<LevelEditorSaveData[]> onLoaded = null, Action onFailed = null) 
    {
        DateTime now = DateTime.Now;
        DateTime lastMonth = now.AddMonths(-1);

        var query = ParseObject.GetQuery("OnlineLevel").WhereGreaterThanOrEqualTo("createdAt", lastMonth).OrderByDescending("likes").Limit(30);
        query.FindAsync().ContinueWith (t => {
            if(!t.IsFaulted) {
                var levelParseList = new List<LevelEditorSaveData>();
                IEnumerable<ParseObject> onlineLevels = t.Result;

                foreach(ParseObject onlineLevel in onlineLevels) {
                    levelParseList.Add(PrepareDataForGame(onlineLevel));
                }

                if(onLoaded != null) onLoaded.Invoke(levelParseList.ToArray());
            } else {
                if(onFailed != null) onFailed.Invoke();
            }
        });
    }
        
    public void LoadLatestLevels(Action<LevelEditorSaveData[]> onLoaded = null, Action onFailed = null) 
    {
        // Up to 30 levels, newest first by the server's createdAt field.
        var query = ParseObject.GetQuery("OnlineLevel").OrderByDescending("createdAt").Limit(30);
        query.FindAsync().ContinueWith (t => {
            if(!t.IsFaulted) {
                var levelParseList = new List<LevelEditorSaveData>();
                IEnumerable<ParseObject> onlineLevels = t.Result;
                
                foreach(ParseObject onlineLevel in onlineLevels) {
                    levelParseList.Add(PrepareDataForGame(onlineLevel));
                }
                
                if(onLoaded != null) onLoaded.Invoke(levelParseList.ToArray());
            } else {
                if(onFailed != null) onFailed.Invoke();
            }
        });
    }

	/// <summary>
	/// Filters on objectId and takes the first match, instead of using GetAsync as LoadFromCloud
	/// does; the result is converted the same way.
	/// </summary>
	public void LoadLevelById(string id, Action<LevelEditorSaveData> onLoaded = null, Action onFailed = null)
    {
        var query = ParseObject.GetQuery("OnlineLevel").WhereEqualTo("objectId", id);
        query.FirstAsync().ContinueWith (t => {
            if(!t.IsFaulted) {
                var onlineLevel = t.Result;
                LevelEditorSaveData level = PrepareDataForGame(onlineLevel);
                if(onLoaded != null) onLoaded.Invoke(level);
            } else {
                if(onFailed != null) onFailed.Invoke();
            }
        });
    }

    public void IncrementValuesById(string id, Dictionary<string, int> values, Action onSubmitted = null, Action onFailed = null)
    {
        // CreateWithoutData gives a reference to the existing object without fetching it, so
        // saving sends only the increments. Each entry adds its value to the named field, for
        // example likes by 1.
        ParseObject onlineLevel = ParseObject.CreateWithoutData("OnlineLevel", id);

        foreach(KeyValuePair<string, int> value in values) {
            onlineLevel.Increment(value.Key, value.Value);
        }

        onlineLevel.SaveAsync().ContinueWith(task => {
            if(!task.IsFaulted) {
                if(onSubmitted != null) onSubmitted();
            } else {
                if(onFailed != null) onFailed();
            }
        });
    }

    private ParseObject PrepareLevelDataForParse(LevelEditorSaveData level) 
    {
        ParseObject onlineLevel = new ParseObject("OnlineLevel");
        
        // Tricksets is a list of lists of string dictionaries. It is copied into ArrayLists for
        // MiniJSON and stored as one JSON string in the "tricksets" field.
        ArrayList outerList = new ArrayList();
        for(int i = 0; i < level.Tricksets.Count; i++) {
            ArrayList innerList = new ArrayList();
			List<Dictionary<string, string>> tricksetList = level.Tricksets[i];
			for(int j = 0; j < tricksetList.Count; j++) {
				innerList.Add(tricksetList[j]);
			}
			outerList.Add(innerList);
        }
        string jsonTricksets = MiniJSON.jsonEncode(outerList);
		onlineLevel["tricksets"] = jsonTricksets;
		
        // data is stored as is and read back as a Dictionary<string, object>.
        onlineLevel["data"] = level.Data;
        onlineLevel["fileName"] = level.FileName;
        onlineLevel["mostUsedTrickId"] = level.MostUsedTrickId;
        onlineLevel["likes"] = level.Likes;
        onlineLevel["creator"] = level.Creator;
        onlineLevel["version"] = level.Version;
        
        return onlineLevel;
    }

    private LevelEditorSaveData PrepareDataForGame(ParseObject onlineLevel)
    {
        LevelEditorSaveData level = new LevelEditorSaveData();
        
        // Reverses the upload's JSON encoding. Each inner entry that decodes to a dictionary
        // becomes a string-to-string dictionary, and any other entry becomes an empty one, so the
        // list shape is kept.
        ArrayList outerList = (MiniJSON.jsonDecode(onlineLevel.Get<string>("tricksets")) as ArrayList);
		List<List<Dictionary<string, string>>> tricksets = new List<List<Dictionary<string, string>>>();
		
        for(int i = 0; i < outerList.Count; i++) {
			var innerList = new List<Dictionary<string, string>>();
			ArrayList decodedList = outerList[i] as ArrayList;
            for(int j = 0; j < decodedList.Count; j++) {
				object trickData = decodedList[j];
				Dictionary<string, string> trickset = new Dictionary<string, string>();
				
				if(typeof(IDictionary).IsAssignableFrom(trickData.GetType())) {
					IDictionary dict = (IDictionary) trickData;
					
					foreach(object key in dict.Keys) {
						// Values are converted with ToString, so numbers in the JSON come back as
						// their text form.
						trickset.Add(key.ToString(), dict[key].ToString());
					}
				}
				innerList.Add(trickset);
			}
			tricksets.Add(innerList);
		}
		
		level.Tricksets = tricksets;
		
		level.Data = onlineLevel.Get<Dictionary<string, object>>("data");
        level.FileName = onlineLevel.Get<string>("fileName");
        level.Id = onlineLevel.ObjectId;
        level.MostUsedTrickId = onlineLevel.Get<int>("mostUsedTrickId");
        level.Likes = onlineLevel.Get<int>("likes");
		// Marks the level as submitted, since it came from the server.
		level.Submitted = true;
        level.Creator = onlineLevel.Get<string>("creator");
        level.Version = onlineLevel.Get<string>("version");

        return level;
    }
}
