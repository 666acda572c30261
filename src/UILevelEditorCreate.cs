/*
 * Handles the create-level button of the level editor overview: after a rate check and a watched
 * rewarded video, it mutes music, loads the LevelEditor scene behind a loading screen and opens
 * the editor without the previous work in progress. EnableLevelCreation switches the button
 * between usable and greyed out.
 */
using System;
using UnityEngine;
using CYVATRA.Ads;
using CYVATRA.LevelEditor.UI.Dialogues;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using elbeRo.Utilities;

public   class UILevelEditorCreate : CachedMonoBehaviour
{
    #region inspector

    [SerializeField]
    private UILabel labelMaxAmountReached;

    [SerializeField]
    private UISprite spriteWatchVideo;

    #endregion

    #region members

    private bool canCreate = true;

    [SerializeField]
    private float timeInHours = 1f;

    [SerializeField]
    private int levelsPerTime = 5;

    #endregion

    public void OnClick()
    {
        if (!canCreate)
        {
            return;
        }

        //check time again
        int amountLevels = PlayerPrefsManager.GetInt("LevelEditor.Create.AmountWithinTime");
        // A missing creation time defaults to DateTime.MinValue in round-trip form, which parses
        // back to a huge difference and so never blocks.
        DateTime nextTime = DateTime.Parse(
           PlayerPrefsManager.GetString("LevelEditor.Create.EarliestCreationTime", DateTime.MinValue.ToString("O"))
        );
        DateTime currentTime = DateTime.Now;
        TimeSpan timeDifference = currentTime - nextTime;
        UnityEngine.Debug.Log("Difference: "+ timeDifference);
        UnityEngine.Debug.Log("Amount: " + amountLevels);

        // Blocks when at most one hour has passed and five or more levels are counted: 30 minutes
        // with 5 levels shows the error, while 90 minutes with 5 levels goes ahead.
        if ((timeDifference.TotalHours <= 1d) && amountLevels >= 5)
        {
            ErrorMessageDialogue.Instance.Show(
                "MAX 5 shared levels per hour\nPlease try again in 1 hour", "ok",
                delegate ()
                {
                });

            return;
        }

        // A false watched result returns here and leaves the player on this menu.
        AdsManager.ShowRewardedVideo(watched => { if (!watched) return;
            // mute sound
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LoadingScreen", () =>
            {
                AudioManager.Mute(AudioManager.musicCategoryId, true);
                SceneUtility.LoadScene("LevelEditor", n =>
                {
                    OnLoadComplete();
                }, 1, false);
            }, MenuDeactivationType.Deactivate);
        });
    }

    public void EnableLevelCreation(bool enabled)
    {
        canCreate = enabled;
        NGUITools.SetActive(labelMaxAmountReached.gameObject, !enabled);
        NGUITools.SetActive(spriteWatchVideo.gameObject, enabled);


        var sats = GetComponentsInChildren<UISaturation>();
        for (int i = 0; i < sats.Length; i++)
        {
            // Saturation 1 keeps full color when creation is enabled; 0 greys the children out.
            float sat = enabled ? 1f : 0f;
            sats[i].Saturation = sat;
        }
    }

    private void OnLoadComplete()
    {
        // Deleting the work-in-progress key keeps the editor from resuming the previous level.
        PlayerPrefsManager.DeleteKey("LevelEditorCurrentWIP");
        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelEditor", null, MenuDeactivationType.Deactivate);
    }
}
