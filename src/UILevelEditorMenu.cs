using System;
using System.Collections.Generic;
using CYVATRA.LevelEditor;
using CYVATRA.LevelEditor.Tricks;
using CYVATRA.LevelEditor.UI.DragDrop;
using CYVATRA.LevelEditor.UI.Listings;
using CYVATRA.UI.Menu;
using elbeRo.Platform;
using elbeRo.Pooling;
using elbeRo.Singleton;
using elbeRo.Audio;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using UnityEngine;

/// <summary>
/// The editor menu of the LevelEditor scene: the trick palette, one drop zone per trickset (the
/// placed UI items; their world objects sit under the arena's trickset transforms), the trickset
/// buttons, save and test. The level being edited is kept as the work in progress in PlayerPrefs
/// ("LevelEditorCurrentWIP") and as a local file.
/// </summary>
public class UILevelEditorMenu : UIMDSMenu
{
    public const string WorkInProgressKey = "LevelEditorCurrentWIP";

    /// <summary>Progress of sharing the level, written by the cloud callbacks.</summary>
    public enum ShareState
    {
        None,
        In_Progress,
        Success,
        Failed
    }

    [SerializeField]
    private TricksList grid;

    /// <summary>One UI drop zone per trickset, holding the placed (persistent) items.</summary>
    [SerializeField]
    private GameObject[] uiDropZones = new GameObject[0];

    [SerializeField]
    private GameObject[] tricksetButtons = new GameObject[0];

    [SerializeField]
    private GameObject saveButton;

    [SerializeField]
    private GameObject testButton;

    private int currentTrickset;
    private int[] currentObjectAmount = new int[4];
    private SaveData currentLevel;

    public TricksList Grid { get { return grid; } }

    public int CurrentTrickset { get { return currentTrickset; } }

    /// <summary>Placed objects per trickset.</summary>
    public int[] CurrentObjectAmount { get { return currentObjectAmount; } }

    public GameObject ActiveUIDropZone
    {
        get { return currentTrickset < uiDropZones.Length ? uiDropZones[currentTrickset] : gameObject; }
    }

    public GameObject ActiveEditorDropZone
    {
        get { return Arena.Instance ? Arena.Instance.Tricksets[currentTrickset].gameObject : null; }
    }

    /// <summary>The level being edited (null before the menu was opened).</summary>
    public SaveData CurrentLevel { get { return currentLevel; } }

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < tricksetButtons.Length; i++)
        {
            UIEventListener.Get(tricksetButtons[i]).onClick = HandleTricksetButtonClickEvent;
        }
        if (saveButton)
        {
            UIEventListener.Get(saveButton).onClick = go => Save();
        }
        if (testButton)
        {
            UIEventListener.Get(testButton).onClick = go => TestLevel();
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if (grid)
        {
            grid.PopulateGrid();
        }

        // Reopens the work in progress; a new level (UILevelEditorCreate deletes the key) starts empty.
        SaveData wip = PlayerPrefsManager.GetObject<SaveData>(WorkInProgressKey, null);
        if (wip == null)
        {
            wip = NewLevel();
            Utilities.CountCreatedLevel();
        }
        Load(wip);
    }

    /// <summary>An empty level of four tricksets, created by this device in the current format.</summary>
    public static SaveData NewLevel()
    {
        SaveData level = new SaveData();
        level.Id = Guid.NewGuid().ToString("N");
        level.FileName = level.Id;
        level.Creator = SystemInfo.deviceUniqueIdentifier;
        level.Version = Settings.Instance.Version.ToString();
        level.Created = DateTime.Now.ToBinary();
        for (int i = 0; i < 4; i++)
        {
            level.AddTrickset();
        }
        level.AddLevelData("World", 1);
        level.AddLevelData("Regular", 0);
        return level;
    }

    /// <summary>Shows the tricks of one trickset; the others are hidden.</summary>
    public void SetTrickset(int trickset)
    {
        currentTrickset = trickset;
        Transform[] arenaTricksets = Arena.Instance ? Arena.Instance.Tricksets : new Transform[0];
        for (int i = 0; i < arenaTricksets.Length; i++)
        {
            if (arenaTricksets[i]) arenaTricksets[i].gameObject.SetActive(i == trickset);
        }
        for (int i = 0; i < uiDropZones.Length; i++)
        {
            if (uiDropZones[i]) uiDropZones[i].SetActive(i == trickset);
        }
        TrickUIItem[] items = grid ? grid.GetComponentsInChildren<TrickUIItem>() : new TrickUIItem[0];
        for (int i = 0; i < items.Length; i++)
        {
            items[i].UpdateLabel(trickset, currentObjectAmount[trickset] >= Settings.Instance.MaximumObjectAmount);
        }
    }

    /// <summary>Highlights the placement areas that allow the given flags, or switches all highlights off.</summary>
    public void ToggleHighlightPlacementZones(LevelEditorAreaFlag flags, bool toggle)
    {
        LevelEditorArea[] areas = FindObjectsOfType<LevelEditorArea>();
        for (int i = 0; i < areas.Length; i++)
        {
            areas[i].ToggleHighlightArea(toggle && (areas[i].AreaFlag & flags) != 0);
        }
    }

    /// <summary>Places one trick in a trickset at a world position: its editor object in the arena and its
    /// handle in the trickset's drop zone, one use taken from the palette entry.</summary>
    public LevelEditorTrickItem PlaceTrick(TrickData trick, int trickset, Vector3 position)
    {
        Transform parent = Arena.Instance.Tricksets[trickset];
        GameObject worldObject = GameObjectPool.Instantiate(trick.EditorTrickPrefab, parent);
        worldObject.transform.position = position;
        LevelEditorTrickItem worldItem = worldObject.GetComponent<LevelEditorTrickItem>() ?? worldObject.AddComponent<LevelEditorTrickItem>();
        worldItem.TrickMetaData = trick;
        worldItem.LastPosition = worldObject.transform.localPosition;

        if (grid && grid.TrickItemPrefab && trickset < uiDropZones.Length)
        {
            GameObject handle = GameObjectPool.Instantiate(grid.TrickItemPrefab, uiDropZones[trickset].transform);
            NGUITools.SetActive(handle, true);
            TrickUIItem uiItem = handle.GetComponent<TrickUIItem>();
            uiItem.TrickItem = trick;
            uiItem.Original = trick.Original;
            uiItem.WorldObjectInstance = worldObject;
            uiItem.cloneOnDrag = false;
            uiItem.TrickState = TrickUIItem.TrickObjectState.PERSISTENT_OBJECT;
            uiItem.SetPersistent();
            worldItem.TrickUIItem = uiItem;
        }

        currentObjectAmount[trickset]++;
        if (trick.Original)
        {
            trick.Original.ChangeAmount(trickset, -1);
        }
        return worldItem;
    }

    /// <summary>Clears the arena and places the level's tricks.</summary>
    public void Load(SaveData level)
    {
        currentLevel = level;
        for (int t = 0; t < currentObjectAmount.Length; t++)
        {
            currentObjectAmount[t] = 0;
            if (Arena.Instance && t < Arena.Instance.Tricksets.Length)
            {
                foreach (LevelEditorTrickItem item in Arena.Instance.Tricksets[t].GetComponentsInChildren<LevelEditorTrickItem>(true))
                {
                    if (!GameObjectPool.ReturnToPool(item.gameObject)) Destroy(item.gameObject);
                }
            }
            if (t < uiDropZones.Length)
            {
                foreach (TrickUIItem item in uiDropZones[t].GetComponentsInChildren<TrickUIItem>(true))
                {
                    Destroy(item.gameObject);
                }
            }
        }

        for (int t = 0; t < level.Tricksets.Count && t < currentObjectAmount.Length; t++)
        {
            foreach (Dictionary<string, string> element in level.Tricksets[t])
            {
                int id;
                TrickData trick = int.TryParse(element["Id"], out id) ? Settings.Instance.GetTrickItemByID(id) : null;
                if (trick == null)
                {
                    Debug.LogWarning("[LevelEditor] unknown trick " + element["Id"]);
                    continue;
                }
                Vector3 position = new Vector3(
                    float.Parse(element["PositionX"], System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(element["PositionY"], System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(element["PositionZ"], System.Globalization.CultureInfo.InvariantCulture));
                PlaceTrick(trick, t, position);
            }
        }
        SetTrickset(0);
    }

    /// <summary>Writes the placed tricks into the level, keeps it as the work in progress and saves its file.</summary>
    public SaveData Save()
    {
        if (currentLevel == null)
        {
            currentLevel = NewLevel();
        }

        Dictionary<int, int> uses = new Dictionary<int, int>();
        currentLevel.Tricksets = new List<List<Dictionary<string, string>>>();
        for (int t = 0; t < currentObjectAmount.Length; t++)
        {
            currentLevel.AddTrickset();
            if (!Arena.Instance || t >= Arena.Instance.Tricksets.Length) continue;
            foreach (LevelEditorTrickItem item in Arena.Instance.Tricksets[t].GetComponentsInChildren<LevelEditorTrickItem>(true))
            {
                if (item.TrickMetaData == null) continue;
                Vector3 p = item.transform.position;
                currentLevel.AddTrick(new Dictionary<string, string>
                {
                    { "Id", item.TrickMetaData.Id.ToString() },
                    { "PositionX", p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { "PositionY", p.y.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { "PositionZ", p.z.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                }, t);
                int n;
                uses.TryGetValue(item.TrickMetaData.Id, out n);
                uses[item.TrickMetaData.Id] = n + 1;
            }
        }

        int mostUsed = -1;
        foreach (KeyValuePair<int, int> use in uses)
        {
            if (mostUsed < 0 || use.Value > uses[mostUsed]) mostUsed = use.Key;
        }
        currentLevel.MostUsedTrickId = mostUsed;
        if (Arena.Instance)
        {
            currentLevel.Data["World"] = Arena.Instance.SelectedWorld;
            currentLevel.Data["Regular"] = Arena.Instance.SelectedLevelType == CYVATRA.Level.LevelType.EventShow ? 1 : 0;
        }

        PlayerPrefsManager.SetObject(WorkInProgressKey, currentLevel);
        currentLevel.Save(currentLevel.FileName);
        return currentLevel;
    }

    /// <summary>Saves, then plays the level in test mode.</summary>
    public void TestLevel()
    {
        Utilities.TestLevel(Save());
    }

    /// <summary>Back saves the work in progress and returns to the main menu scene's LevelEditorCreate, the way UILevelEditorCreate came in.</summary>
    protected override void HandleBackButtonClickEvent(GameObject button)
    {
        Save();
        MenuManager.Instance.ActivateMenu("LoadingScreen", () =>
        {
            AudioManager.Mute(AudioManager.musicCategoryId, false);
            SceneUtility.LoadScene("MainMenu", n => MenuManager.Instance.ActivateMenu("LevelEditorCreate"), 1, false);
        });
    }

    private void HandleTricksetButtonClickEvent(GameObject go)
    {
        SetTrickset(Math.Max(0, Array.IndexOf(tricksetButtons, go)));
    }
}
