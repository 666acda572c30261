/*
 * Shows a localized error message with an OK button: Show stores the headline and button
 * localization IDs, the OK callback and whether the current menu hides, and UpdateData turns the
 * IDs into label text.
 */
using System;
using UnityEngine;
using elbeRo.Localization;

public   class UIErrorMessageDialog : AbstractDialog<UIErrorMessageDialog>
{

    #region Inspector

    [Header("Dynamic Data")]
    [SerializeField]
    private UILabel headlineLabel;

    [SerializeField]
    private UILabel okButtonLabel;

    [SerializeField]
    private GameObject okButton;

    #endregion

    #region Members

    private string currentHeadlineLocaId;
    private string currentOKButtonLocaId;
    private Action onOKButtonClicked;
    private bool hideMenu = true;

    #endregion

    /// <summary>
    /// Defaults to true and is overwritten by every Show call, so a value set here lasts only until
    /// the next Show.
    /// </summary>
    public override bool HideCurrentMenu { get { return hideMenu; } set { hideMenu = value; } }

    protected override void OnAwake()
    {
        base.OnAwake();

        if (okButton)
        {
            UIEventListener.Get(okButton).onClick = HandleOKButtonClickEvent;
        }
    }

    public void Show(string headlineLocaId, string okButtonLoca = null, Action onOKButton = null, bool hideMenu = true, Action onHide = null, Action onCompleted = null)
    {
        this.hideMenu = hideMenu;
        this.currentHeadlineLocaId = headlineLocaId;
        this.currentOKButtonLocaId = okButtonLoca;
        this.onOKButtonClicked = onOKButton;

        base.Show(onHide, onCompleted);
    }

    public override void UpdateData()
    {
        if (headlineLabel)
        {
            // An empty or null ID leaves the label with null text instead of a lookup.
            headlineLabel.text = string.IsNullOrEmpty(currentHeadlineLocaId) ? null : Localizer.Get(currentHeadlineLocaId, null);
        }

        if (okButton && okButtonLabel)
        {
            okButtonLabel.text = string.IsNullOrEmpty(currentOKButtonLocaId) ? null : Localizer.Get(currentOKButtonLocaId, null);
        }
    }

    /// <summary>
    /// The OK callback runs before the dialog hides.
    /// </summary>
    private void HandleOKButtonClickEvent(GameObject go)
    {
        if (onOKButtonClicked != null)
        {
            onOKButtonClicked();
        }

        Hide(null);
    }
}
