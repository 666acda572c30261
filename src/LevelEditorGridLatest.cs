/*
 * Fills a scrollable grid with the latest online levels. When the cached list in PlayerPrefs is
 * younger than cacheForMinutes, it is reused; otherwise the levels are requested from the
 * configured cloud storage. FillGrid recycles the old items, starts the load and opens the loading
 * dialog. The load callbacks and the dialog only set flags, which Update polls each frame. Items
 * are built once both the data and the dialog are done, and fresh data is then written back to the
 * cache with a timestamp.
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
using System.Collections;
using System.Globalization;
using UnityEngine;
using System.Linq;
using CYVATRA.Legacy;

/// <summary>
/// CYVATRA UI Extension of UIGrid that lists the latest online level editor levels
/// </summary>
[AddComponentMenu("CYVATRA/UI/Level Editor Grid Latest")]
public class LevelEditorGridLatest : UIGridExtended
{
    [SerializeField]
    private GameObject levelPrefab;

    [SerializeField]
    private UIMenuTweenTransitionMoveIn transitionMoveIn;

    [SerializeField] 
    private int maxLocalLevelAmount = 30;

    /// <summary>
    /// Age limit of the cached list in minutes. With 30, a list stored 29 minutes ago is shown
    /// again without a request, while one stored 31 minutes ago is reloaded.
    /// </summary>
    [SerializeField] 
    private int cacheForMinutes = 30;

    [SerializeField]
    private float sparkleTimeForFirstElement = 3f;

    private LevelEditorSaveData[] latestLevels;

    /// <summary>
    /// Flags written by the load callbacks and the loading dialog. Update reads them each frame, so
    /// the grid is built in the frame loop rather than inside the callbacks.
    /// </summary>
    private bool callbackLoadingFinished;
    private bool callbackLoadingFailed;
    private bool loadingBarFinished;
    private bool lastLoadingSuccessful;
    /// <summary>
    /// True when latestLevels came from the cache; this keeps Update from rewriting the cache and
    /// its timestamp.
    /// </summary>
    private bool usingCachedData;
    /// <summary>
    /// Stays true while a cloud request has not answered. If the loading dialog ends first, Update
    /// handles it like a failure.
    /// </summary>
    private bool loadingInProgress;

    public bool LastLoadingSuccessful
    {
        get { return lastLoadingSuccessful; }
        set { lastLoadingSuccessful = value; }
    }

    public int MaxLocalLevelAmount
    {
        get { return maxLocalLevelAmount; }
        set { maxLocalLevelAmount = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // hide prefab on startup
        if (levelPrefab) NGUITools.SetActive(levelPrefab, false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Resetting these on disable means a grid reopened later waits for a new loading dialog
        // before it builds items.
        if (transitionMoveIn != null) transitionMoveIn.enabled = false;
        loadingBarFinished = false;
        lastLoadingSuccessful = false;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        if (callbackLoadingFinished)
        {
            MonoBehaviourSingleton<UILoadingDialog>.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Success;
        }
        if (callbackLoadingFailed)
        {
            MonoBehaviourSingleton<UILoadingDialog>.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Failure;
        }
        // Items are built only after both the data and the loading dialog are done.
        // callbackLoadingFinished is cleared afterwards, so this block runs once per load.
        if (callbackLoadingFinished && loadingBarFinished)
        {
            if (!usingCachedData)
            {
                PlayerPrefsManager.SetObject("LevelEditor.Cache.LatestLevels", latestLevels);
                PlayerPrefsManager.SetString("LevelEditor.Cache.LatestTime", DateTime.Now.ToString("O"));
            }

            // Take the loaded level and populate the templates with data 
            for (int i = 0; i < latestLevels.Length; i++)
            {
                // Instantiate prefab from LevelEditorSaveData level; through object pooling
                GameObject newObject = GameObjectPool.Instantiate(levelPrefab, cachedTransform);
                // Pooled copies take the template's local scale. They are activated explicitly
                // because the template itself was deactivated in Awake.
                newObject.transform.localScale = levelPrefab.transform.localScale;
                NGUITools.SetActive(newObject, true);

                var item = newObject.GetComponent<LevelEditorUIItem>();
                item.UpdateValues(latestLevels[i], i);
                item.Grid = this;

                UIDragScrollView scrollView = newObject.GetComponent<UIDragScrollView>();
                scrollView.scrollView = GetComponentInParent<UIScrollView>();
            }

            Grid.Reposition();
            callbackLoadingFinished = false;
            lastLoadingSuccessful = true;

            // enable tween
            if (transitionMoveIn != null)
            {
                transitionMoveIn.enabled = true;
                transitionMoveIn.TweenIn();
            }
        }
        // Reached when the request failed, and also when a request is still pending at the moment
        // the loading dialog ends.
        if (callbackLoadingFailed || loadingInProgress)
        {
            if (loadingBarFinished)
            {
                // The error dialog's callback clears the remaining state so a later FillGrid
                // starts fresh. callbackLoadingFailed and loadingBarFinished are cleared at once,
                // so the error is shown only once.
                ErrorMessageDialogue.Instance.Show("Try again later", "OK", () =>
                {
                    lastLoadingSuccessful = false;
                    loadingBarFinished = false;
                    loadingInProgress = false;

                });
                callbackLoadingFailed = false;
                loadingBarFinished = false;
            }
        }
	}

    /// <summary>
    /// Starts the sparkling for the first element in the grid. This has to be called after FillGrid() is called!
    /// </summary>
    public void EnableSparklesForFirstElement()
    {
        LevelEditorUIItemLatest item = GetComponentInChildren<LevelEditorUIItemLatest>();
        if (item != null)
        {
            item.StartSparkles(true);
            elbeRo.General.Coroutine.Create(WaitAndStopSparkles(item));
        }
    }

    /// Fills the grid.
    public override void FillGrid()
    {
        // hide old, recycle objects
        LevelEditorUIItem[] oldObjectsInGrid = this.GetComponentsInChildren<LevelEditorUIItem>();
        // Items the pool does not take back are deactivated instead, so nothing from the previous
        // list stays visible.
        for (int i = 0; i < oldObjectsInGrid.Count(); ++i)
        {
            if (!GameObjectPool.ReturnToPool(oldObjectsInGrid[i].gameObject)) NGUITools.SetActive(oldObjectsInGrid[i].gameObject, false);
        }

        // retrieve current date for cache; to not load at every attempt
        DateTime now = System.DateTime.Now;

        // check if cache time is out
        String prevTimeString =
            PlayerPrefsManager.GetString("LevelEditor.Cache.LatestTime");
        DateTime prevDateTime = DateTime.MinValue;
        // On a missing or unparsable timestamp, prevDateTime is DateTime.MinValue, so the age
        // check below fails and the levels are requested again.
        DateTime.TryParseExact(prevTimeString, "O", 
            CultureInfo.InvariantCulture, DateTimeStyles.None, out prevDateTime);

        // Try to load cached data from disk
        LevelEditorSaveData[] cachedArray =
            PlayerPrefsManager.GetObject<LevelEditorSaveData[]>("LevelEditor.Cache.LatestLevels");

        // Example with cacheForMinutes 30: a list saved 12 minutes ago is reused with no network
        // request. After 30 minutes, or when no cached array exists, the cloud is asked instead.
        if (cachedArray != null && now - prevDateTime <= TimeSpan.FromMinutes(cacheForMinutes))
        {
            // cachedData
            latestLevels = cachedArray;
            // Sets the same flags as a successful cloud callback, so Update handles cached and
            // fresh data alike, except for the cache write.
            callbackLoadingFinished = true;
            usingCachedData = true;
            Debug.Log("Showing cached data. " + (cacheForMinutes - (now - prevDateTime).Minutes) + " minutes remaining.");
        }
        else
        {
            ILevelEditorCloudStorage cloudStorage = LevelEditorSettings.Instance.GetCloudServiceImplementation();

            loadingInProgress = true;
            cloudStorage.LoadLatestLevels(levels =>
                                      {
                                          latestLevels = levels;
                                          callbackLoadingFinished = true;
                                          usingCachedData = false;
                                          loadingInProgress = false;
                                          Debug.Log("Success!");
                                      }, 
                () =>
                {
                    callbackLoadingFailed = true;
                    loadingInProgress = false;
                    Debug.Log("Loading failed");
                });
        }

        // Both dialog callbacks set the same flag, so Update continues however the dialog ends.
        MonoBehaviourSingleton<UILoadingDialog>.Instance.Show("Please Wait", () =>
        {
            loadingBarFinished = true;
        },
            () =>
            {
                loadingBarFinished = true;
            });
    }

    /// <summary>
    /// Called when tween has been fully tweened out
    /// </summary>
	private void OnTweenOut()
	{
		// Resets the scroll position to the first item once the grid has tweened out.
		StopAllMovement();
		ScrollTo(0, true);
	}

    private IEnumerator WaitAndStopSparkles(LevelEditorUIItemLatest element)
    {
        yield return new WaitForSeconds(sparkleTimeForFirstElement);
        element.StartSparkles(false);
    }

    // overwritten
    internal override void ScrollTo(int index, bool tween = false, Action<UIGridItem> onCompleteScroll = null)
    {
        base.ScrollTo(index, tween, onCompleteScroll);
    }

}
