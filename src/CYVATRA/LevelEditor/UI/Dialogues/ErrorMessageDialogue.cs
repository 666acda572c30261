/*
 * Show stores the headline and button text ids plus the callback, then opens the dialog through
 * ShowInternal. UpdateData turns the stored ids into label text with Localizer. The OK button's
 * click handler is hooked up once in OnAwake, and it reads whatever callback the latest Show
 * stored.
 */
using System;
using elbeRo.Localization;
using CYVATRA.UI.Dialogues;
using UnityEngine;

namespace CYVATRA.LevelEditor.UI.Dialogues
{
    /// <summary>
    /// Shows a localized message with an OK button; the OK callback runs before the dialog hides.
    /// </summary>
    [AddComponentMenu("CYVATRA/LevelEditor/UI/Dialogues/Error Message Dialogue")]
    public sealed class ErrorMessageDialogue : AbstractDialog<ErrorMessageDialogue>
    {
        [Header("Dynamic Data")]
        [SerializeField]
        private UILabel headlineLabel;

        [SerializeField]
        private UILabel okButtonLabel;

        [Header("Buttons")]
        [SerializeField]
        private GameObject okButton;

        /// <summary>
        /// These fields are the only link between Show and UpdateData, so each Show overwrites the
        /// previous dialog's text and callback.
        /// </summary>
        private string currentHeadlineLocaId;
        private string currentOKButtonLocaId;
        private Action onOKButtonClicked;

        protected override void OnAwake()
        {
            base.OnAwake();

            if (okButton)
            {
                // Assigning onClick replaces any handler already on the button rather than adding
                // another.
                UIEventListener.Get(okButton).onClick = HandleOKButtonClickEvent;
            }
        }

        public void Show(string headlineLocaId, string okButtonLoca = null, Action onOKButton = null)
        {
            currentHeadlineLocaId = headlineLocaId;
            currentOKButtonLocaId = okButtonLoca;
            // A null callback is stored as null, and OK then only hides the dialog.
            onOKButtonClicked = onOKButton;

            ShowInternal();
        }

        public override void UpdateData()
        {
            if (headlineLabel)
            {
                // A null or empty id sets the text to null without looking up a localization key.
                headlineLabel.text = string.IsNullOrEmpty(currentHeadlineLocaId) ? null : Localizer.Get(currentHeadlineLocaId);
            }
            if (okButtonLabel)
            {
                okButtonLabel.text = string.IsNullOrEmpty(currentOKButtonLocaId) ? null : Localizer.Get(currentOKButtonLocaId);
            }
        }

        private void HandleOKButtonClickEvent(GameObject go)
        {
            if (onOKButtonClicked != null)
            {
                onOKButtonClicked();
            }

            Hide();
        }
    }
}
