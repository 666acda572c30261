/*
 * Base grid cell for one level editor save entry, holding the save data and optional NGUI widgets
 * that subclasses fill through the empty virtual hooks. Awake wires the delete button, whose
 * handler removes the level's file and drops the cell from its grid. OnLoadComplete stores the
 * level as the work in progress and opens the editor menu.
 */
using CYVATRA.LevelEditor;
using CYVATRA.LevelEditor.Level;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Level;
using CYVATRA.Legacy;
using CYVATRA.UI;
using elbeRo.Audio;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;
using LevelEditorSaveData = CYVATRA.LevelEditor.SaveData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using UnityEngine;
using CYVATRA;

[AddComponentMenu("CYVATRA/UI/Level Editor UI Item")]
public class LevelEditorUIItem : UIGridItem
{
    [HideInInspector]
    [SerializeField]
    protected LevelEditorSaveData level;
    
    [SerializeField]
    protected UILabel labelTitle;
    
    [SerializeField]
    protected UILabel labelGreenTextOverlay;
    
    [SerializeField]
    protected UISprite image;
    
    [SerializeField]
    protected GameObject deleteButton;
    
    [SerializeField]
    protected UILabel editLabel;
    
    [SerializeField]
    protected UILabel playLabel;
    
    [SerializeField]
    protected GameObject greenBackground;
    
    [SerializeField]
    protected UILabel likesLabel;
    
    [SerializeField]
    protected GameObject likesImage;
    
    [SerializeField]
    protected CustomLevelData customLevel;

    /// <summary>
    /// Position of the entry in its list, set by subclasses in UpdateValues; it is separate from
    /// the Index that pool return clears.
    /// </summary>
    protected int index;

    public LevelEditorSaveData Level { get { return level; } }

    /// <summary>
    /// Must be assigned before a delete click, since the delete handler uses it to recount and
    /// reposition the grid.
    /// </summary>
    public LevelEditorGridMyLevels LevelEditorGrid { get; set; }

    protected override void Awake()
    {
        base.Awake();

        if (deleteButton)
        {
            UIEventListener.Get(deleteButton).onClick = HandleDeleteButtonClickEvent;
        }
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();

        gameObject.SetSaturation(1f);
    }

    /// <summary>
    /// Sets the grid index to -1, drops the level and grid references and resets saturation, so a
    /// reused cell carries nothing from its last entry.
    /// </summary>
    private void OnReturnedToPool()
    {
        Index = -1;
        level = null;
        Grid = null;

        gameObject.SetSaturation(1f);
    }

    protected virtual void Initialize()
    {
    }

    public virtual void UpdateLabels()
    {
    }

    public virtual void UpdateValues(LevelEditorSaveData l, int i)
    {
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    public virtual void OnClick()
    {
    }

    protected virtual void OnLoadComplete()
    {
        PlayerPrefsManager.SetObject("LevelEditorCurrentWIP", level);

        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelEditor");
    }
    
    protected virtual void HandleDeleteButtonClickEvent(GameObject go)
    {
        // Builds <persistentDataPath>/<FileName>.cyvatra; if no file exists there, only the
        // removal is skipped and the cell still goes away.
        string path = Application.persistentDataPath + "/" + level.FileName + ".cyvatra";
        Debug.Log (path);

        // delete file
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }

        // Hide it
        gameObject.SetActive(false);

        LevelEditorGrid.UpdateLocalLevelAmount();
        // Reposition runs while the cell is already inactive, because Destroy only takes effect at
        // the end of the frame.
        LevelEditorGrid.Grid.Reposition();
        Destroy (gameObject);
    }
}
