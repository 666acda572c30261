/*
 * Shows one of the player's own levels, switching its look and click action on whether the level
 * has been submitted. Unsubmitted levels show a numbered localized title, their creation time, the
 * edit label and the delete button. Submitted ones show their id, likes and play label. Clicking
 * an unsubmitted level opens the loading screen, mutes music, loads the LevelEditor scene and then
 * hands over through OnLoadComplete. A submitted level goes through the same version check and
 * start as the latest-levels cell.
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
using elbeRo.Localization;
using elbeRo.Extensions;
using LevelEditorSaveData = CYVATRA.LevelEditor.SaveData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using System.Collections.Generic;
using CYVATRA;
using elbeRo.Legacy.NGUIExtensions.Base;

[UnityEngine.AddComponentMenu("CYVATRA/UI/Level Editor UI Item MyLevel")]
public class LevelEditorUIItemMyLevel : LevelEditorUIItem
{
    protected override void Initialize()
    {
        base.Initialize();

        if (collider != null)
        {
            collider.enabled = true;
        }

        UpdateLabels();

        SerializedSprite serializedSprite = null;

        LevelEditorTrickMetaData tmd = LevelEditorSettings.Instance.GetTrickItemByID(level.MostUsedTrickId);

        if (tmd != null)
        {
            serializedSprite = tmd.Image;
        }

        if (image && serializedSprite != null)
        {
            image.ApplySerializedSprite(serializedSprite);
        }

        if (deleteButton != null)
        {
            NGUITools.SetActive(deleteButton, !level.Submitted);	// Dont show on submitted levels.
        }
    }
    
    public override void UpdateLabels()
    {
        base.UpdateLabels();
        
        if (labelTitle != null)
        {
            if (level.Submitted == true)
            {
                string name = level.Id.ToString();
                labelTitle.text = name;
            }
            else
            {
				// The {index} placeholder in the localized text is replaced by the list index, so
				// index 3 puts the number 3 in the title.
				string text = Localizer.Get ("Unshared {index}");
				labelTitle.text = text.Substitute (new Dictionary<string, string>{ { "{index}", index.ToString () } });
            }
        }

        if (likesLabel != null)
        {
            NGUITools.SetActive(likesLabel.gameObject, level.Submitted);
            // likesImage follows the label's visibility, and both are toggled only when likesLabel
            // is assigned.
            NGUITools.SetActive(likesImage, level.Submitted);

            if (level.Submitted)
            {
                likesLabel.text = level.Likes.ToString();
            }
        }
        
        if (labelGreenTextOverlay != null)
        {
            NGUITools.SetActive(labelGreenTextOverlay.gameObject, !level.Submitted);
            // greenBackground is toggled together with the overlay, so it stays untouched when
            // labelGreenTextOverlay is not assigned.
            NGUITools.SetActive(greenBackground, !level.Submitted);

            if (!level.Submitted)
            {
                // Created holds a value made by DateTime.ToBinary. FromBinary turns it back, and
                // it is shown as year-month-day hour:minute.
                System.DateTime dateTime = System.DateTime.FromBinary(level.Created);

                labelGreenTextOverlay.text = dateTime.ToString("yyyy-MM-dd HH:mm");
            }
        }

        if (editLabel != null)
        {
            NGUITools.SetActive(editLabel.gameObject, !level.Submitted);
        }
        
        if (playLabel != null)
        {
            NGUITools.SetActive(playLabel.gameObject, level.Submitted);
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

        if (!level.Submitted)	// If it isnt submitted, goto editor
        {
            // The scene load starts only once the loading screen menu is active, and
            // OnLoadComplete runs only after the LevelEditor scene has loaded.
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LoadingScreen", () =>
            {
                AudioManager.Mute(AudioManager.musicCategoryId, true);

                SceneUtility.LoadScene("LevelEditor", sceneName =>
                {
                    OnLoadComplete();
                });
            });
        }
        else	// Else load it
        {
            int currentBundleVersion = LevelEditorSettings.Instance.Version;

            // int.Parse throws on a non-integer Version. A level newer than the installed editor
            // version shows the update dialogue instead of loading.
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
    }
}
