/*
 * Shows the top-rated levels in a grid, taken either from a player-prefs cache no older than
 * cacheForMinutes or from the cloud storage service. FillGrid clears the old items, starts the
 * load and opens a loading dialog. The load and dialog callbacks only set flags, and Update polls
 * those flags each frame. Once the data has arrived and the loading bar is done, Update caches
 * fresh data, creates one item per level and tweens the grid in; on failure it shows an error
 * dialog instead. OnDisable resets some of these flags.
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
using UnityEngine;
using System.Globalization;
using System.Linq;
using System;
using CYVATRA.Legacy;

[AddComponentMenu("CYVATRA/UI/Level Editor Grid TopRated")]
public class LevelEditorGridTopRated : UIGridExtended
{
    [SerializeField]
    private GameObject levelPrefab;

    private LevelEditorSaveData[] topRatedLevels;

    /// <summary>
    /// Set by callbacks and read in Update: the first two report the load result, and
    /// loadingBarFinished reports that the loading dialog has called back.
    /// </summary>
    private bool callbackLoadingFinished, callbackLoadingFailed, loadingBarFinished;
    private bool lastLoadingSuccessful, loadingInProgress;

    [SerializeField]
    private UIMenuTweenTransitionMoveIn transitionMoveIn;
    /// <summary>
    /// True when topRatedLevels came from the cache, so that Update neither writes it back nor
    /// renews the cache time.
    /// </summary>
    private bool usingCachedData;

    public bool LastLoadingSuccessful
    {
        get { return this.lastLoadingSuccessful; }
        set { this.lastLoadingSuccessful = value; }
    }

    [SerializeField]
    private int maxLocalLevelAmount = 30;

    [SerializeField]
    private int cacheForMinutes = 30;

    protected override void Awake()
    {
        base.Awake();

        if (levelPrefab)
        {
            NGUITools.SetActive(levelPrefab, false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (transitionMoveIn != null) transitionMoveIn.enabled = false;
        loadingBarFinished = false;
        lastLoadingSuccessful = false; // this is false, so an attempt to get the data again
    }

    public void Update()
    {
        if (callbackLoadingFinished)
        {
            UILoadingDialog.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Success;
        }

        if (callbackLoadingFailed)
        {
            UILoadingDialog.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Failure;
        }

        // Items are built only when both the data and the loading bar are done, in whichever order
        // they finish; clearing callbackLoadingFinished afterwards keeps this block from running
        // again.
        if (callbackLoadingFinished && loadingBarFinished)
        {
            if (!usingCachedData)
            {
                // cache the result
                PlayerPrefsManager.SetObject("LevelEditor.Cache.TopRatedLevels", topRatedLevels);
                // Round-trip "O" format, which FillGrid parses back with the same format to work
                // out the cache's age.
                PlayerPrefsManager.SetString("LevelEditor.Cache.TopRatedTime", DateTime.Now.ToString("O"));
            }

            for (int i = 0; i < topRatedLevels.Length; i++)
            {
                var gobToPool = GameObjectPool.Instantiate(levelPrefab, cachedTransform);
                gobToPool.transform.localScale = levelPrefab.transform.localScale;
                NGUITools.SetActive(gobToPool, true);

                var editorItem = gobToPool.GetComponent<LevelEditorUIItem>();
                editorItem.UpdateValues(topRatedLevels[i], 0);
                editorItem.Grid = this;

                var dragScrollView = gobToPool.GetComponent<UIDragScrollView>();
                dragScrollView.scrollView = GetComponentInParent<UIScrollView>();
            }

            Grid.Reposition();
            callbackLoadingFinished = false;
            lastLoadingSuccessful = true;

            if (transitionMoveIn != null)
            {
                transitionMoveIn.enabled = true;
                transitionMoveIn.TweenIn(null);
            }
        }

        // loadingInProgress also leads here, so if the loading bar finishes while the cloud
        // request is still pending, the error dialog is shown just as for a failure.
        if (callbackLoadingFailed || loadingInProgress)
        {
            if (loadingBarFinished)
            {
                ErrorMessageDialogue.Instance.Show("Try again later", "OK", () =>
                {
                    lastLoadingSuccessful = false; // this is false, so an attempt to get the data again
                    loadingBarFinished = false;
                    loadingInProgress = false;
                });
                callbackLoadingFailed = false; // show only once
                loadingInProgress = false;
            }
        }
    }

    public override void FillGrid()
    {
        // Clear List
        var historyItems = GetComponentsInChildren<LevelEditorUIItem>();
        for (int objCounter = 0; objCounter < historyItems.Count(); objCounter++)
        {
            if (!GameObjectPool.ReturnToPool(historyItems[objCounter].gameObject))
            {
                NGUITools.SetActive(historyItems[objCounter].gameObject, false);
            }
        }

        var now = DateTime.Now;
        var storedTimeString = PlayerPrefsManager.GetString("LevelEditor.Cache.TopRatedTime");
        var parsedTime = DateTime.MinValue;
        // A missing or unparsable time leaves parsedTime at DateTime.MinValue, which makes the age
        // very large and forces a cloud load.
        DateTime.TryParseExact(storedTimeString, "O", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedTime);
        var storedLevels = PlayerPrefsManager.GetObject<LevelEditorSaveData[]>("LevelEditor.Cache.TopRatedLevels");

        // With the default of 30, data stored 29 minutes ago is reused and data stored 31 minutes
        // ago is loaded again.
        if (storedLevels != null && (now - parsedTime).TotalMinutes <= cacheForMinutes)
        {
            this.topRatedLevels = storedLevels;
            callbackLoadingFinished = true;
            usingCachedData = true;

            Debug.Log("Showing cached data. " + (cacheForMinutes - (now - parsedTime).Minutes) + " minutes remaining.");
        }
        else
        {

            var implementation = LevelEditorSettings.Instance.GetCloudServiceImplementation();
            loadingInProgress = true;
            usingCachedData = false;

            // Both callbacks only set flags, and Update does the UI work on a later frame.
            implementation.LoadTopRatedLevels((levels) =>
            {
                this.topRatedLevels = levels;
                callbackLoadingFinished = true;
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

        // The dialog opens in both the cached and the cloud case, so Update waits on
        // loadingBarFinished either way; both dialog callbacks set it.
        UILoadingDialog.Instance.Show("Please Wait", () =>
        {
            loadingBarFinished = true;
        }, () =>
        {
            loadingBarFinished = true;
        });
    }

    private void OnTweenOut()
    {
        StopAllMovement();
        ScrollTo(0, true);
    }

    internal override void ScrollTo(int index, bool tween = false, Action<UIGridItem> onCompleteScroll = null)
    {
        base.ScrollTo(index, tween, onCompleteScroll);
    }
}
