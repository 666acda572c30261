/*
 * Loads one online level by the id typed into an input field, then starts it. A submitted id is
 * first checked against a PlayerPrefs list of ids that failed before, then against a PlayerPrefs
 * cache of loaded levels. Only if neither matches is it requested from the cloud storage, while
 * the loading dialog is shown. Callbacks set flags that Update polls each frame; once both the
 * level and the dialog are done, the level is cached, its version is checked against the game's,
 * and it is started. Both caches are fixed-size ring buffers whose write position is stored in
 * PlayerPrefs.
 */
using CYVATRA.LevelEditor;
using CYVATRA.LevelEditor.CloudStorage;
using CYVATRA.LevelEditor.Level;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Level;
using elbeRo.General;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Singleton;
using LevelEditorSaveData = CYVATRA.LevelEditor.SaveData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using UIMenuTweenTransitionMoveIn = elbeRo.Legacy.NGUIExtensions.UI.Transition.PositionTransition;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("CYVATRA/UI/Level Editor Grid Load")]
public class LevelEditorGridLoad : CachedMonoBehaviour
{
    #region Fields

    [SerializeField]
    private UIInput inputField;

    [SerializeField]
    private GameObject submitButton;

    [SerializeField]
    private CustomLevelData customLevel;

    /// <summary>
    /// Size of both the level cache and the failed-id cache. When a cache is full, new entries
    /// overwrite old ones in turn.
    /// </summary>
    [SerializeField]
    private int maximumCachedLevels = 10;
    private string requestedLevelId = String.Empty;
    private LevelEditorSaveData loadedLevel;
    private bool callbackLoadingFinished;
    private bool callbackLoadingFailed;
    private bool loadingBarFinished;
    private bool usingCachedData;
    private bool loadingInProgress;

    #endregion

    #region Lifecycle

    /// <summary>
    /// Raises the awake event.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (submitButton)
        {
            UIEventListener.Get(submitButton).onClick = HandleSubmitButtonClickEvent;
        }

    }

 
    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        if (callbackLoadingFinished)
        {
            MonoBehaviourSingleton<UILoadingDialog>.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Success;
            // Clearing loadingInProgress on either outcome keeps the lower branch from treating a
            // finished request as still running.
            loadingInProgress = false;
        }
        if (callbackLoadingFailed)
        {
            loadingInProgress = false;
        }
        // Runs once both the level and the loading dialog are done. The flag is cleared before the
        // version check, so a rejected level is not processed again next frame.
        if (callbackLoadingFinished && loadingBarFinished)
        {
            if(!usingCachedData) {
                CacheData();
            }


            callbackLoadingFinished = false;
            // A non-numeric level version throws here.
            int bundleVersion = LevelEditorSettings.Instance.Version;
            // The level's version string is compared as an integer with the game's version. For
            // example, game version 3 refuses a level saved with "4", and the level is not
            // started.
            if (bundleVersion < Int32.Parse(loadedLevel.Version))
            {
                ErrorMessageDialogue.Instance.Show("Please update the game to the latest version to play this level", "ok", ()=> { });
                return;
            }
                Utilities.LoadLevel(customLevel, loadedLevel);
                Utilities.IsTestMode = false;
                LevelManager.StartLevel(customLevel);
        }
        // Also reached when the request has not answered by the time the loading dialog ends. That
        // case is then recorded as a failed id too, so the next request for it is refused without
        // a network call.
        if (callbackLoadingFailed || loadingInProgress)
        {
            if (loadingBarFinished)
            {

                //caching the failed level as well;
                CacheFailData();

                callbackLoadingFailed = false;
                loadingInProgress = false;
                ErrorMessageDialogue.Instance.Show("Could not find level", "OK", () =>
                                                                                                         {
                                                                                                         });
                Debug.Log("Level with id \"" + requestedLevelId + "\" does not exist.");
            }
        }

        // Cleared every frame, so the dialog's end is acted on only in the frame that first sees
        // it.
        loadingBarFinished = false;
    }

    #endregion

    public void HandleInputFieldSubmission()
    {
        requestedLevelId = inputField.value;

        LevelEditorSaveData cachedLevel = null;

        List<String> failKeys =
            PlayerPrefsManager.GetObject<List<String>>("LevelEditor.Cache.LoadedLevelFailKeys");
 
        if (failKeys != null)
        {
            // Ids that failed before are refused at once, without the loading dialog or a request.
            bool containsKey = failKeys.Contains(requestedLevelId);
            if (containsKey)
            {
                ErrorMessageDialogue.Instance.Show("Could not find level", "OK", () =>
                {
                });
                Debug.Log("Additional request for non-existent level; Aborting...");
                return;
            }
        }

        List<LevelEditorSaveData> cachedData =
            PlayerPrefsManager.GetObject<List<LevelEditorSaveData>>("LevelEditor.Cache.LoadedLevels");

        if (cachedData != null)
        {
            // Looks the id up in the cache of previously loaded levels; a hit skips the cloud
            // request.
            cachedLevel = cachedData.FirstOrDefault(level => level.Id == requestedLevelId);
        }

        if (cachedLevel != null)
        {
            loadedLevel = cachedLevel;
            callbackLoadingFinished = true;
            // usingCachedData keeps Update from writing the same level into the cache again.
            usingCachedData = true;
            Debug.Log("Using cached data for: " + requestedLevelId);
        }
        else
        {
            ILevelEditorCloudStorage cloudStorage = LevelEditorSettings.Instance.GetCloudServiceImplementation();


            loadingInProgress = true;
            cloudStorage.LoadLevelById(requestedLevelId, level =>
                                      {
                                          Debug.Log("Success!");
                                          loadedLevel = level;
                                          callbackLoadingFinished = true;
                                          usingCachedData = false;
                                      }, () =>
                                         {
                                             Debug.Log("Failure!");
                                             callbackLoadingFailed = true;
                                         });
        }
        // Set before Show so the 15 second limit applies to this dialog. Either dialog callback
        // marks the bar as finished, and Update then acts on that.
        MonoBehaviourSingleton<UILoadingDialog>.Instance.MaximumLoadingTime = 15f;
        MonoBehaviourSingleton<UILoadingDialog>.Instance.Show("Please wait", () =>
        {
            loadingBarFinished = true;
        },
            () =>
            {
                loadingBarFinished = true;
            });
    }

    /// <summary>
    /// Handles the submit button click event.
    /// </summary>
    /// <param name="go">Go.</param>
    private void HandleSubmitButtonClickEvent(GameObject go)
    {
        if (inputField != null) inputField.Submit();
    }

    /// <summary>
    /// Adds loadedLevel to a ring buffer of at most maximumCachedLevels levels. While the list is
    /// short it appends; once full, it overwrites the slot at the stored key. The key advances on
    /// every write and wraps to 0, so with 10 slots the eleventh level replaces slot 0 and the
    /// twelfth replaces slot 1. Contains uses the type's Equals, so a level already present is not
    /// added twice.
    /// </summary>
    private void CacheData()
    {
        int currentKey =
            PlayerPrefsManager.GetInt("LevelEditor.Cache.LoadedLevelsKey");
        List<LevelEditorSaveData> cachedData =
            PlayerPrefsManager.GetObject<List<LevelEditorSaveData>>("LevelEditor.Cache.LoadedLevels");

        if (cachedData == null)
        {
            cachedData = new List<LevelEditorSaveData>();
        }

        if(cachedData.Contains(loadedLevel)) {
            return;
        }

        if (cachedData.Count != maximumCachedLevels)
        {
            cachedData.Add(loadedLevel);
        }
        else
        {
            cachedData[currentKey] = loadedLevel;
        }

        currentKey = (currentKey + 1) >= maximumCachedLevels ? 0 : currentKey + 1;


        PlayerPrefsManager.SetInt("LevelEditor.Cache.LoadedLevelsKey", currentKey);
        PlayerPrefsManager.SetObject("LevelEditor.Cache.LoadedLevels", cachedData);
    }

    /// <summary>
    /// Same ring buffer scheme as CacheData, with its own stored key, for ids that could not be
    /// loaded. HandleInputFieldSubmission reads this list to refuse those ids.
    /// </summary>
    private void CacheFailData()
    {
        int currentKey =
            PlayerPrefsManager.GetInt("LevelEditor.Cache.LoadingFailedKey");
        List<String> cachedData =
            PlayerPrefsManager.GetObject<List<String>>("LevelEditor.Cache.LoadedLevelFailKeys");

        if (cachedData == null)
        {
            cachedData = new List<String>();
        }

        if (cachedData.Contains(requestedLevelId))
        {
            return;
        }

        if (cachedData.Count != maximumCachedLevels)
        {
            cachedData.Add(requestedLevelId);
        }
        else
        {
            cachedData[currentKey] = requestedLevelId;
        }

        currentKey = (currentKey + 1) >= maximumCachedLevels ? 0 : currentKey + 1;


        PlayerPrefsManager.SetInt("LevelEditor.Cache.LoadingFailedKey", currentKey);
        PlayerPrefsManager.SetObject("LevelEditor.Cache.LoadedLevelFailKeys", cachedData);
    }

}
