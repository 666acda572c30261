/*
 * Drives the HUD of a custom level in play mode: a stop button back to the level editor, a share
 * button that uploads the level, and trickset buttons that start a custom show. During the
 * Playmode tutorial step, OnEnable raises a blocker and loops a finger from the dolphin to the
 * objective, and starting a later trickset moves the finger to the stop button. Sharing comes
 * together in Update: cloud callbacks write shareState, loading-dialog callbacks set
 * loadingBarFinished, and Update polls both each frame to choose the success or backup path.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICustomLevelHUDMenu : UIMDSMenu
{
    [SerializeField]
    [Header("Buttons")]
    private GameObject stopButton = null;

    [SerializeField]
    private GameObject shareButton = null;

    [SerializeField]
    private GameObject[] tricksetButtons = null;

    [SerializeField]
    private UIWidget blocker = null;

    [SerializeField]
    private Color highlightColor;

    [SerializeField]
    private Color defaultColor;

    /// <summary>
    /// Written by the cloud submit callbacks and polled by Update, which resets it to None once the
    /// loading bar has finished.
    /// </summary>
    UILevelEditorMenu.ShareState shareState;
    /// <summary>
    /// Set by either loading-dialog callback, so Update acts on the share result only after the bar
    /// closes.
    /// </summary>
    bool loadingBarFinished;

    /// <summary>
    /// Level read from PlayerPrefs when sharing; on success its Submitted and Id are saved and
    /// OnShareSuccessful adds it to the latest-levels cache.
    /// </summary>
    private LevelEditorSaveData currentLevel = null;

    /// <summary>
    /// Null when no tutorial finger tween is running, which keeps OnEnable from starting a second
    /// one.
    /// </summary>
    private GoTween tutorialTween = null;

    protected override void Awake()
    {
        base.Awake();

        // Plain assignment replaces any earlier click handler on these two buttons.
        if (stopButton)
        {
            UIEventListener.Get(stopButton).onClick = HandleStopButtonClickEvent;
        }

        if (shareButton)
        {
            UIEventListener.Get(shareButton).onClick = HandleShareButtonClickEvent;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (FreeShow.Instance)
        {
            FreeShow.Instance.OnCustomTricksetChanged += HandleCustomTricksetChangedEvent;
        }

        // Added here and removed in OnDisable; without the removal each re-enable would add
        // another handler, and one click would start the show several times.
        for (int i = 0; i < tricksetButtons.Length; i++)
        {
            UIEventListener.Get(tricksetButtons[i]).onClick += HandleTricksetButtonClickEvent;
        }


        if (!LevelEditorUtilities.TutorialCompleted && LevelEditorUtilities.tutorialStep == LevelEditorUtilities.LevelEditorTutorialStep.Playmode)
        {
            if (blocker)
            {
                // Depth 10 with the collider on lets the blocker catch taps over the HUD during
                // the tutorial.
                blocker.depth = 10;
                blocker.collider.enabled = true;
            }

            Objective objective = GameObject.FindObjectOfType<Objective>();
            Vector3[] positions = new Vector3[2];
            // Both ends of the finger path are projected from world space through the main follow
            // camera: the dolphin first, the objective second.
            positions[0] = LevelEditorUtilities.TransformWorldObjectPosition(
                Dolphin.Instance.transform,
                FollowPanCYVATRA.main.camera,
                null);
            positions[1] = LevelEditorUtilities.TransformWorldObjectPosition(
                objective.transform,
                FollowPanCYVATRA.main.camera,
                null);

            if (UIFingerOverlay.Instance
                && tutorialTween == null)
            {
                UIFingerOverlay.Instance.cachedTransform.position = positions[0];
                UIFingerOverlay.Show(UIFingerOverlay.Orientation.BottomRight,
                                     UIFingerOverlay.FingerAnimation.Default,
                                     false);

                GoSpline path = new GoSpline(positions);
                // Iterations of -1 repeat forever; the tween is stopped when the stop button is
                // pointed out, and the overlay is hidden on first input.
                tutorialTween = Go.to(UIFingerOverlay.Instance.cachedTransform, 2f,
                            new GoTweenConfig().positionPath(path).setEaseType(GoEaseType.SineInOut)
                            .setIterations(-1, GoLoopType.RestartFromBeginning));
            }

            // HandleTutorialInput hides the finger on the dolphin's first input and unsubscribes
            // itself, so it runs once.
            DolphinControls controls = Dolphin.Instance.GetComponent<DolphinControls>();
            if (controls)
            {
                controls.OnInput += HandleTutorialInput;
            }
        }
        else
        {
            if (blocker)
            {
                blocker.depth = -1;
                blocker.collider.enabled = false;
            }
        }

        // Index 0 highlights the first button and disables its collider; because 0 is not above 0,
        // this call never moves the finger to the stop button.
        HandleCustomTricksetChangedEvent(0);
    }



    protected override void OnDisable()
    {
        base.OnDisable();

        if (FreeShow.Instance)
        {
            FreeShow.Instance.OnCustomTricksetChanged -= HandleCustomTricksetChangedEvent;
        }

        for (int i = 0; i < tricksetButtons.Length; i++)
        {
            UIEventListener.Get(tricksetButtons[i]).onClick -= HandleTricksetButtonClickEvent;
        }

    }

    /// <summary>
    /// Polled every frame: the share result is forwarded to the loading dialog, and once the bar
    /// has finished the success or failure path runs and both flags reset so it runs only once.
    /// </summary>
    public void Update()
    {
        if (shareState == UILevelEditorMenu.ShareState.Success)
        {
            MonoBehaviourSingleton<UILoadingDialog>.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Success;
        }
        if (shareState == UILevelEditorMenu.ShareState.Failed)
        {
            MonoBehaviourSingleton<UILoadingDialog>.Instance.BackgroundLoadingCompleted = UILoadingDialog.LoadingState.Failure;
        }

        if (shareState == UILevelEditorMenu.ShareState.Success && loadingBarFinished)
        {
            shareState = UILevelEditorMenu.ShareState.None;
            loadingBarFinished = false;


            // Music is unmuted and OnShareSuccessful runs only after the MainMenu scene has loaded
            // behind the loading screen.
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LoadingScreen", delegate(Menu m)
            {
                SceneManager.LoadScene("MainMenu", n =>
                {
                    AudioManager.Mute(AudioManager.musicCategoryId, false);
                    OnShareSuccessful();
                }, 1, false);
            }, MenuDeactivationType.Deactivate);


        }
        else if (shareState == UILevelEditorMenu.ShareState.Failed || shareState == UILevelEditorMenu.ShareState.In_Progress)
        {
            // In_Progress is handled like Failed: if the bar finishes while the upload is still
            // pending, the player also sees the backup dialog.
            if (loadingBarFinished)
            {
                shareState = UILevelEditorMenu.ShareState.None;
                loadingBarFinished = false;

                // The work-in-progress level is reloaded and passed to the saved dialog as the
                // backup.
                LevelEditorSaveData savedLevel = PlayerPrefsManager.GetObject<LevelEditorSaveData>("LevelEditorCurrentWIP", null);
                if (savedLevel == null)
                {
                    Debug.LogError("Saved level is null!");
                    return;
                }

                string title = "OOPS something went wrong.\nPlease try again later.";
                string description = "A Backup is saved\nat \"my levels\".";
                string button = "OK";
                MonoBehaviourSingleton<UILevelSavedDialog>.Instance.Show(title, description, button, savedLevel, delegate(){
                }, false);
            }
        }
    }

    private void HandleTutorialInput()
    {
        UIFingerOverlay.Hide(false);

        DolphinControls controls = Dolphin.Instance.GetComponent<DolphinControls>();
        if (controls)
        {
            controls.OnInput -= HandleTutorialInput;
        }
    }

    /// <summary>
    /// In the Playmode tutorial step this advances the tutorial to Deleting, undoes the stop-button
    /// lift (z +100 and depth -10, reversing HandleCustomTricksetChangedEvent) and lowers the
    /// blocker, before the LevelEditor scene loads and its menu opens.
    /// </summary>
    private void HandleStopButtonClickEvent(GameObject go)
    {
        Debug.Log("Back to Level Editor");

        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LoadingScreen", m =>
        {
            if (!LevelEditorUtilities.TutorialCompleted
                && LevelEditorUtilities.tutorialStep == LevelEditorUtilities.LevelEditorTutorialStep.Playmode)
            {
                UIFingerOverlay.Hide(false);
                LevelEditorUtilities.tutorialStep = LevelEditorUtilities.LevelEditorTutorialStep.Deleting;
                stopButton.transform.localPosition += new Vector3(0f, 0f, 100f);
                UIWidget[] widgets = stopButton.GetComponentsInChildren<UIWidget>();
                for (int i = 0; i < widgets.Length; i++)
                {
                    widgets[i].depth -= 10;
                }

                if (blocker)
                {
                    blocker.depth = -1;
                    blocker.collider.enabled = false;
                }
            }

            SceneManager.LoadScene("LevelEditor", n =>
            {
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelEditor", null, MenuDeactivationType.Deactivate);
            }, 1, false);
        }, MenuDeactivationType.Deactivate);
    }

    private void HandleShareButtonClickEvent(GameObject go)
    {
        // The level is valid only if every trickset holds at least one trick, so counts 3, 0, 2, 1
        // make it invalid. A missing level stays valid here; the dialog delegate checks for null
        // again.
        bool isValid = true;
        currentLevel = PlayerPrefsManager.GetObject<LevelEditorSaveData>("LevelEditorCurrentWIP", null);
        if (currentLevel != null)
        {
            for (int i = 0; i < currentLevel.Tricksets.Count; i++)
            {
                List<Dictionary<string, string>> trickset = currentLevel.Tricksets[i];
                if (trickset.Count == 0)
                {
                    isValid = false;
                }
            }
        }

        string title = isValid ? "CAN EVERYONE PLAY YOUR LEVEL NOW?" : "Share levels with everyone? Create 4 different tricks first.";

        // Invalid levels get every trickset button highlighted in the dialog; valid ones pass an
        // empty list.
        List<Transform> highlightTarget = new List<Transform>();
        if (!isValid)
        {
            for (int i = 0; i < tricksetButtons.Length; i++)
            {
                highlightTarget.Add(tricksetButtons[i].transform);
            }
        }

        MonoBehaviourSingleton<UIShareCustomLevelDialog>.Instance.Show(title, "SHARE", isValid, highlightTarget, delegate
        {
            // Re-read so the upload uses the level as it is saved at this moment.
            currentLevel = PlayerPrefsManager.GetObject<LevelEditorSaveData>("LevelEditorCurrentWIP", null);
            if (currentLevel == null)
            {
                Debug.LogError("Saved level is null!");
                return;
            }
            ILevelEditorCloudStorage cs = LevelEditorSettings.Instance.GetCloudServiceImplementation();

            // Set before submitting so that a callback which runs at once is not overwritten by
            // In_Progress.
            shareState = UILevelEditorMenu.ShareState.In_Progress;

            cs.SubmitToCloud(currentLevel, delegate(string id)
            {
                Debug.Log("Success!");
                // The returned cloud id and the Submitted flag are saved to the level's file
                // before Update learns of the success.
                currentLevel.Submitted = true;
                currentLevel.Id = id;
                currentLevel.Save(currentLevel.FileName);
                shareState = UILevelEditorMenu.ShareState.Success;
            }, delegate()
            {
                shareState = UILevelEditorMenu.ShareState.Failed;
                Debug.Log("Failure!");
            });

            // Both callbacks only mark the bar finished; Update decides the outcome from
            // shareState.
            MonoBehaviourSingleton<UILoadingDialog>.Instance.MaximumLoadingTime = 30f;
            MonoBehaviourSingleton<UILoadingDialog>.Instance.Show("Please Wait", delegate()
            {
                loadingBarFinished = true;
            }, delegate()
            {
                loadingBarFinished = true;
            }, false, null, null);
        });
    }

    /// <summary>
    /// Maps the clicked button to its array index, e.g. the third button gives 2; an object that
    /// matches no button falls back to 0.
    /// </summary>
    private void HandleTricksetButtonClickEvent(GameObject go)
    {
        int currentTrickset = 0;
        for (int i = 0; i < tricksetButtons.Length; i++)
        {
            if (tricksetButtons[i] == go)
            {
                currentTrickset = i;
            }
        }

        FreeShow.Instance.StartCustomShow(currentTrickset);
    }

    /// <summary>
    /// Highlights the current trickset's button and turns off its collider so it can't be clicked
    /// again; the rest get the default color and stay clickable. With current 1 and four buttons,
    /// button 1 is disabled and 0, 2 and 3 are enabled.
    /// </summary>
    private void HandleCustomTricksetChangedEvent(int currentTrickset)
    {
        for (int i = 0; i < tricksetButtons.Length; i++)
        {
            tricksetButtons[i].collider.enabled = i != currentTrickset;

            UISprite sprite = tricksetButtons[i].GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.color = currentTrickset == i ? highlightColor : defaultColor;
            }
        }

        // Once a trickset after the first starts during the Playmode tutorial step, the looping
        // dolphin path stops and the finger pushes at the stop button instead.
        if (currentTrickset > 0 && !LevelEditorUtilities.TutorialCompleted
            && LevelEditorUtilities.tutorialStep == LevelEditorUtilities.LevelEditorTutorialStep.Playmode)
        {
            //Show tutorial
            if (tutorialTween != null)
            {
                tutorialTween.destroy();
                tutorialTween = null;
            }
            // The stop button moves 100 back on z and its widgets, inactive ones included, gain 10
            // depth; HandleStopButtonClickEvent reverses both.
            stopButton.transform.localPosition -= new Vector3(0f, 0f, 100f);
            UIWidget[] widgets = stopButton.GetComponentsInChildren<UIWidget>(true);
            UIFingerOverlay.Show(stopButton, UIFingerOverlay.Offset.None, UIFingerOverlay.Orientation.TopLeft, UIFingerOverlay.FingerAnimation.Pushing);
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].depth += 10;
            }
        }
    }

    /// <summary>
    /// Prepends the shared level to the cached latest-levels list, writes the list back, then opens
    /// LevelEditorNew with sparkles on the grid's first element. Without a cached list nothing is
    /// written.
    /// </summary>
    private void OnShareSuccessful()
    {
        LevelEditorSaveData[] levels = PlayerPrefsManager.GetObject<LevelEditorSaveData[]>("LevelEditor.Cache.LatestLevels", null);
        if (levels != null)
        {
            List<LevelEditorSaveData> saveLevels = new List<LevelEditorSaveData>(levels);
            saveLevels.Insert(0, currentLevel);

            //Get max level amount
            Menu levelCreateMenu = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("LevelEditorNew");
            if (levelCreateMenu != null)
            {
                LevelEditorGridLatest grid = levelCreateMenu.GetComponentInChildren<LevelEditorGridLatest>();
                // Only one entry is dropped: with a max of 6 and 6 cached, insertion gives 7 and
                // the last is removed, leaving 6.
                if (grid != null && saveLevels.Count > grid.MaxLocalLevelAmount)
                {
                    saveLevels.RemoveAt(saveLevels.Count - 1);
                }
            }

            PlayerPrefsManager.SetObject("LevelEditor.Cache.LatestLevels", saveLevels.ToArray());
        }

        AudioManager.Mute(AudioManager.musicCategoryId, false);
        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("LevelEditorNew", delegate(Menu menu)
        {
            UILevelEditorOverviewMenu overview = menu as UILevelEditorOverviewMenu;
            if (overview != null)
            {
                var grid = overview.GetComponentInChildren<LevelEditorGridLatest>();
                if (grid != null)
                {
                    grid.EnableSparklesForFirstElement();
                }
            }
        }, MenuDeactivationType.Deactivate);
    }
}
