/*
 * Fills a scrolling grid with the player's saved levels, read from every level file in the
 * persistent data folder, and pads it with empty slots for the local levels still allowed.
 * FillGrid returns the previous level and slot items to the pool, loads the files, creates one
 * item per level with unsubmitted levels first, and then adds the slots. SortMyLevelList keeps
 * that order whenever the grid repositions. UpdateLocalLevelAmount enables the create button only
 * while the unsubmitted levels stay below maxLocalLevelAmount.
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
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYVATRA.Legacy;

[AddComponentMenu("CYVATRA/UI/Level Editor Grid My Levels")]
public class LevelEditorGridMyLevels : UIGridExtended
{
    [SerializeField]
    private GameObject myLevelPrefab;

    [SerializeField]
    private GameObject slotPrefab;

    [SerializeField]
    private UILevelEditorCreate createButton;

    // the amount of levels that are stored locally (NOT in the cloud)
    [SerializeField]
    private int maxLocalLevelAmount = 20;

    /// <summary>
    /// Deactivates the level and slot templates, which FillGrid uses as sources for its pooled
    /// copies.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (myLevelPrefab)
        {
            NGUITools.SetActive(myLevelPrefab, false);
        }

        if (slotPrefab)
        {
            NGUITools.SetActive(slotPrefab, false);
        }
    }

    public override void FillGrid()
    {
        // Clear List
        var historyItems = GetComponentsInChildren<LevelEditorUIItem>();
        // Objects the pool does not take back are deactivated instead, and because
        // GetComponentsInChildren skips inactive objects by default, they are not found again on
        // the next fill.
        for (int objCounter = 0; objCounter < historyItems.Count(); objCounter++)
        {
            if (!GameObjectPool.ReturnToPool(historyItems[objCounter].gameObject))
            {
                NGUITools.SetActive(historyItems[objCounter].gameObject, false);
            }
        }

        var slotItems = GetComponentsInChildren<LevelEditorSlotItem>();
        for (int objCounter = 0; objCounter < slotItems.Count(); objCounter++)
        {
            if (!GameObjectPool.ReturnToPool(slotItems[objCounter].gameObject))
            {
                NGUITools.SetActive(slotItems[objCounter].gameObject, false);
            }
        }

        // get directory info
        var dirInfo = new DirectoryInfo(Application.persistentDataPath); 
        //  Get all files in current directory matching .cyvatra extension

        var fileInfo = dirInfo.GetFiles("*.cyvatra");
        int unsubmittedLevels = 0;

        var mySavedLevels = new List<LevelEditorSaveData>();
        for (int i = 0; i < fileInfo.Length; i++)
        {
            // load the level in the current save location
            var level = LevelEditorSaveData.Load(fileInfo[i].Name);

            mySavedLevels.Add(level);

            if (!level.Submitted) { unsubmittedLevels++; }
        }

        // Unsubmitted levels come first, because true sorts above false in descending order;
        // within each group the newest Created value comes first.
        var sortedList = mySavedLevels.OrderByDescending(l => !l.Submitted).ThenByDescending(l => l.Created);

        // Empty slots to add: with the default limit of 20 and 5 unsubmitted levels, 15 slots are
        // added; at or above the limit the value is zero or negative and the slot loop does not
        // run.
        int theRestOfSlots = maxLocalLevelAmount - unsubmittedLevels;

        foreach (var level in sortedList)
        {
            var gobToPool = GameObjectPool.Instantiate(myLevelPrefab, cachedTransform);
            gobToPool.transform.localScale = myLevelPrefab.transform.localScale;
            NGUITools.SetActive(gobToPool, true);

            var editorItem = gobToPool.GetComponent<LevelEditorUIItem>();
            // unsubmittedLevels counts down across the sorted list, so with three unsubmitted
            // levels the items receive 3, 2 and 1, and the submitted levels that follow receive 0.
            editorItem.UpdateValues(level, unsubmittedLevels);
            editorItem.Grid = this;
            editorItem.LevelEditorGrid = this;

            var dragScrollView = gobToPool.GetComponent<UIDragScrollView>();
            dragScrollView.scrollView = GetComponentInParent<UIScrollView>();

            if (!level.Submitted)
            {
                unsubmittedLevels--;
            }
        }

        // lets create some more!
        for (int i = 0; i < theRestOfSlots; i++)
        {
            var gobToPool = GameObjectPool.Instantiate(slotPrefab, cachedTransform);
            gobToPool.transform.localScale = slotPrefab.transform.localScale;
            NGUITools.SetActive(gobToPool, true);

            var dragScrollView = gobToPool.GetComponent<UIDragScrollView>();
            dragScrollView.scrollView = GetComponentInParent<UIScrollView>();
        }

        // The custom sort keeps the order built above whenever Reposition reorders the children.
        Grid.onCustomSort = SortMyLevelList;
        UpdateLocalLevelAmount();
        Grid.Reposition();
    }

    /// <summary>
    /// Comparer for the grid's reposition. If x is a slot it sorts after y, and any pair that is
    /// not two level items puts x first. Two level items order unsubmitted before submitted and
    /// then by newest Created; equal times return 1.
    /// </summary>
    private int SortMyLevelList(Transform x, Transform y)
    {
        var xItem = x.GetComponent<LevelEditorUIItem>();
        var yItem = y.GetComponent<LevelEditorUIItem>();

        var xSlotItem = x.GetComponent<LevelEditorSlotItem>();
        var ySlotItem = y.GetComponent<LevelEditorSlotItem>();

        if (xSlotItem != null)
            return 1;

        if (xItem == null || yItem == null)
            return -1;

        if (xItem.Level.Submitted && !yItem.Level.Submitted)
        {
            return 1;
        }
        else if (!xItem.Level.Submitted && yItem.Level.Submitted)
        {
            return -1;
        }
        else
        {
            // Descending, newest first
            if (xItem.Level.Created > yItem.Level.Created)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Counts only the unsubmitted level items now in the grid; for example, 19 of a limit of 20
    /// still allows one more level to be created.
    /// </summary>
    public void UpdateLocalLevelAmount()
    {
        var myLevelItems = GetComponentsInChildren<LevelEditorUIItem>();
        int localLevels = 0;

        for (int i = 0; i < myLevelItems.Length; i++)
        {
            if (!myLevelItems[i].Level.Submitted)
            {
                localLevels++;
            }
        }

        bool enable = localLevels < maxLocalLevelAmount;
        createButton.EnableLevelCreation(enable);
    }

    private void OnTweenOut()
    {
        StopAllMovement();
        ScrollTo(0, true);
    }

    internal override void ScrollTo(int index, bool tween = false, System.Action<UIGridItem> onCompleteScroll = null)
    {
        base.ScrollTo(index, tween, onCompleteScroll);
    }
}
