/*
 * Shows one shared level in the latest-levels grid and starts it when clicked. UpdateValues stores
 * the level and its index, and both it and UpdateData rerun Initialize. Initialize re-enables the
 * collider, refreshes the labels and puts the most used trick's sprite on the image. UpdateLabels
 * marks levels made on this device, hides editing, and turns cached star results into coloured or
 * grey stars. OnClick refuses levels built for a newer editor version and otherwise loads the
 * level into customLevel and starts it.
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
using System.Collections.Generic;
using UnityEngine;
using CYVATRA;
using System;
using elbeRo.Legacy.NGUIExtensions.Base;

[AddComponentMenu("CYVATRA/UI/Level Editor UI Item Latest")]
public class LevelEditorUIItemLatest : LevelEditorUIItem
{
    [SerializeField]
    private List<GameObject> stars;

    [SerializeField]
    private ParticleSystem sparkles;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Initialize()
    {
        base.Initialize();

        if (collider != null)
        {
            collider.enabled = true;
        }
        
        UpdateLabels();
        
        SerializedSprite serializedSprite = null;
        
        // An unknown trick id gives null, and then the image keeps whatever sprite it already had.
        LevelEditorTrickMetaData tmd = LevelEditorSettings.Instance.GetTrickItemByID(level.MostUsedTrickId);
        
        if (tmd != null)
        {
            serializedSprite = tmd.Image;
        }
        
        if (image && serializedSprite != null)
        {
            image.ApplySerializedSprite(serializedSprite);
        }
    }

    public override void UpdateLabels()
    {
        base.UpdateLabels();

        if (labelTitle != null)
        {
            string text = level.Id.ToString();
            
            labelTitle.text = text;
        }

        if (likesLabel != null)
        {
            likesLabel.text = level.Likes.ToString();
        }

        // A level counts as the player's own when its Creator equals this device's unique
        // identifier; that decides the green overlay and background.
        bool isMyStuff = SystemInfo.deviceUniqueIdentifier == level.Creator;

        if (labelGreenTextOverlay != null)
        {
            NGUITools.SetActive(labelGreenTextOverlay.gameObject, isMyStuff);
        }

        if (greenBackground != null)
        {
            NGUITools.SetActive(greenBackground, isMyStuff);
        }

        if (editLabel != null)
        {
            NGUITools.SetActive(editLabel.gameObject, false);     // No edit in this menu
        }

        // Cached star results keyed by level id, with an empty list when nothing is stored yet.
        var highscores = PlayerPrefsManager.GetObject<List<KeyValuePair<string, int>>>("LevelEditor.Cache.LevelStars", new List<KeyValuePair<string, int>>());

        
        int stars = 0;
        // A missing id gives the default pair with Value 0, so an unplayed level reads as zero
        // stars.
        KeyValuePair<string, int> kvp = highscores.Find(t => t.Key == level.Id);

        stars = kvp.Value;
        bool hideUnlockils = true;
        bool showStars = false;

        // Any stars hide the play label and show the star row; zero stars keep the play label and
        // hide every star.
        if (stars > 0)
        {
            hideUnlockils = false;
            showStars = true;
        }

        // this.stars is the list of star objects, shadowed here by the local count. With a count
        // of 2 and three objects, the first two get the coloured sprite and the third the grey
        // one.
        for (int j = 0; j < this.stars.Count; j++)
        {
            NGUITools.SetActive(this.stars[j], showStars);

            string spriteName = string.Empty;
            spriteName = (stars > j) ? "Star_Small_Color" : "star_small_grey";
            
            UISprite sprite = this.stars[j].GetComponent<UISprite>();
            sprite.spriteName = spriteName;
        }


        if (playLabel != null)
        {
            NGUITools.SetActive(playLabel.gameObject, hideUnlockils);
        }
    }

    public override void UpdateValues(LevelEditorSaveData l, int i)
    {
        base.UpdateValues(l, i);

        level = l;
        index = i;

        Initialize();   // Set values
    }
    
    public override void UpdateData()
    {
        base.UpdateData();

        Initialize();   // Set values
    }

    public override void OnClick()
    {
        base.OnClick();

        // The editor versions are whole numbers.
        int currentBundleVersion = LevelEditorSettings.Instance.Version;
        
        // int.Parse throws if Version is not a whole number. With editor version 3, a level of
        // version 4 shows the update dialogue and one of version 3 is loaded.
        if (currentBundleVersion < int.Parse(level.Version))	// Load latest version
        {
            ErrorMessageDialogue.Instance.Show("Please update the game to the latest version to play this level", "ok", () => { });
        }
        else	// Load current version
        {
            Utilities.LoadLevel(customLevel, level);

            Utilities.IsTestMode = false;
            LevelManager.StartLevel(customLevel);
        }
    }

    /// <summary> Starts or stops the sparkle particle system </summary>
    public void StartSparkles(bool start)
    {
        if (sparkles == null)
        {
            return;
        }
        
        if (start)
        {
            sparkles.Play();
        }
        else
        {
            sparkles.Stop();
        }
    }
}
