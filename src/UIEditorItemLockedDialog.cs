/*
 * Shows a dialog for a locked level-editor trick: the trick's image, the world and level to win to
 * unlock it, and how many tricks and backgrounds unlocking gives. Show stores the trick and the
 * accept and cancel callbacks, and UpdateData builds the texts from those fields. Accepting runs
 * the accept callback and hides; the default action hides and then runs the cancel callback.
 */
using System;
using UnityEngine;
using CYVATRA.UI.Dialogues;
using elbeRo.Singleton;
using LevelEditorTrickMetaData = CYVATRA.LevelEditor.Tricks.TrickData;
using LevelEditorSettings = CYVATRA.LevelEditor.Settings;
using elbeRo.Localization;
using elbeRo.Extensions;

public   class UIEditorItemLockedDialog : AbstractDialog<UIEditorItemLockedDialog>
{

    #region Inspector

    [Header("Dynamic Data")]
    [SerializeField]
    private UILabel headlineLabel;

    [SerializeField]
    private UILabel bottomTextLabel;

    [Header("Buttons")]
    [SerializeField]
    private GameObject acceptButton;

    [SerializeField]
    private UILabel acceptButtonLabel;

    [SerializeField]
    private UISprite itemSprite;

    #endregion

    #region Members

    private LevelEditorTrickMetaData currentTrickItem;

    private Action currentAccept;
    private Action currentCancel;

    #endregion

    #region Localization

    [Header("Localization")]
    [SerializeField]
    private LocalizationSelector headlineLoca = new LocalizationSelector();

    [SerializeField]
    private LocalizationSelector bottomTextLoca = new LocalizationSelector();

    [SerializeField]
    private LocalizationSelector buttonLoca = new LocalizationSelector();

    #endregion

    /// <summary>
    /// Always false with an ignored setter, so the menu behind stays visible while this dialog is
    /// up.
    /// </summary>
    public override bool HideCurrentMenu { get { return false; } set { } }

    protected override void OnAwake()
    {
        base.OnAwake();

        if (acceptButton)
        {
            UIEventListener.Get(acceptButton).onClick = HandleAcceptButtonClickEvent;
        }
    }

    public void Show(LevelEditorTrickMetaData trickData, Action accept = null, Action onHide = null, Action onCompleted = null, Action onCancel = null)
    {
        this.currentTrickItem = trickData;
        this.currentAccept = accept;
        this.currentCancel = onCancel;
        ShowInternal(onHide, onCompleted);
    }

    public override void UpdateData()
    {
        // Each text uses its localization ID when one is set and an English fallback otherwise;
        // the placeholders are substituted below either way.
        string headlineString = string.IsNullOrEmpty(headlineLoca.LocaID) ? "win world {WORLD} level {LEVEL} to unlock:" : Localizer.Get(headlineLoca.LocaID, null);
        string bottomTextString = string.IsNullOrEmpty(bottomTextLoca.LocaID) ? "Unlock all {TRICKS} tricks + {BACKGROUNDS} backgrounds" : Localizer.Get(bottomTextLoca.LocaID, null);
        string buttonString = string.IsNullOrEmpty(buttonLoca.LocaID) ? "show me" : Localizer.Get(buttonLoca.LocaID, null);

        if (headlineLabel)
        {
            // IndexInWorld is zero-based and is shown one-based, so index 0 reads as level 1.
            headlineLabel.text = headlineString.Substitute(new System.Collections.Generic.Dictionary<string, string>(){
                { "{WORLD}", (currentTrickItem.LevelToUnlock.World.Id).ToString()},
                { "{LEVEL}", (currentTrickItem.LevelToUnlock.IndexInWorld+1).ToString()}
            });
        }

        if (bottomTextLabel)
        {
            // {TRICKS} is the number of tricks in the editor settings and {BACKGROUNDS} is the
            // arena count.
            bottomTextLabel.text = bottomTextString.Substitute(new System.Collections.Generic.Dictionary<string, string>(){
                { "{TRICKS}", (LevelEditorSettings.Instance.Tricks.Count).ToString()},
                { "{BACKGROUNDS}", (MonoBehaviourSingleton<CYVATRA.LevelEditor.Arena>.Instance.ArenaCount).ToString()}
            });
        }

        //Sprite
        if (itemSprite)
        {
            itemSprite.ApplySerializedSprite(currentTrickItem.Image, false, true);
        }

        if (acceptButtonLabel)
        {
            acceptButtonLabel.text = buttonString;
        }
    }

    /// <summary>
    /// Hides first and runs the cancel callback inside the hide callback, so it fires after the
    /// dialog has closed.
    /// </summary>
    protected override void PerformDefaultAction() {
        Hide(delegate () {
            if (currentCancel != null) {
                currentCancel();
            }
        });
    }

    /// <summary>
    /// Accept runs before Hide, unlike the cancel path.
    /// </summary>
    private void HandleAcceptButtonClickEvent(GameObject go)
    {
        if (currentAccept != null)
        {
            currentAccept();
        }
        Hide(null);
    }
}
