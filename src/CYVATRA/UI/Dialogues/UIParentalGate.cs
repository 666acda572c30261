/*
 * Asks the user a question whose two-digit answer is typed on number buttons, and only then runs a
 * callback. Show skips the dialog when its context was already approved for the current app
 * version. Otherwise it stores the callbacks and opens the dialog, and UpdateData picks a
 * question. Each button press appends that button's list index as a digit. The second digit
 * triggers the check, a short feedback sequence, and hiding with either the success or the failure
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    /// <summary>
    /// One gate question. Its result must be exactly the two-character string the buttons produce
    /// for the answer to match.
    /// </summary>
    [System.Serializable]
    public class Question
    {
        public string question;
        public string result;
    }

    public sealed class UIParentalGate : AbstractDialog<UIParentalGate>
    {
        [SerializeField]
        [Header("Dynamic Data")]
        private UILabel headlineLabel;

        [SerializeField]
        private UILabel resultLabel;

        [SerializeField]
        private GameObject checkmark;

        [SerializeField]
        private GameObject crossmark;

        [SerializeField]
        [ReorderableList]
        private List<GameObject> numberButtons;

        [SerializeField]
        [Header("Questions")]
        private Question[] questions;

        /// <summary>
        /// Index of the question on screen; CheckInput compares the typed digits against its
        /// result.
        /// </summary>
        private int questionIndex;
        private System.Action onSuccess = null;
        private System.Action onFailure = null;
        /// <summary>
        /// Context of the current Show call. It becomes the player-prefs key suffix when a correct
        /// answer is saved.
        /// </summary>
        private string context = null;

        private bool hideMenu = true;
        public override bool HideCurrentMenu
        {
            get { return hideMenu; }
            set { hideMenu = value; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            for (int i = 0; i < numberButtons.Count; i++)
            {
                // Every button shares one handler, which tells the digits apart by their position
                // in numberButtons.
                UIEventListener.Get(numberButtons[i]).onClick = HandleButtonClick;
            }
        }

        public void ShowIOS(string context = null, bool hideMenu = true, System.Action onHide = null, System.Action onCompleted = null, System.Action onSuccess = null, System.Action onFailure = null)
        {
            onSuccess?.Invoke();
        }

        public void Show(string context = null, bool hideMenu = true, System.Action onHide = null, System.Action onCompleted = null, System.Action onSuccess = null, System.Action onFailure = null)
        {
            this.context = context;

            // A context approved earlier runs onSuccess at once and never opens the dialog or
            // changes HideCurrentMenu.
            if (WasContextApproved(context))
            {
                onSuccess();
                return;
            }

            HideCurrentMenu = hideMenu;

            this.onSuccess = onSuccess;
            this.onFailure = onFailure;

            ShowInternal(onHide, onCompleted);
        }

        public override void UpdateData()
        {
            NGUITools.SetActive(resultLabel.gameObject, true);
            NGUITools.SetActive(checkmark, false);
            NGUITools.SetActive(crossmark, false);

            // The last shown index is kept in player prefs, so the same question is not asked
            // twice in a row, even across sessions. With a single question the loop accepts the
            // repeat and ends.
            int lastQuestionInt = PlayerPrefs.GetInt("lastQuestion", 0);

            // pick a different question
            do
            {
                questionIndex = UnityEngine.Random.Range(0, questions.Length);
            }
            while (questionIndex == lastQuestionInt && questions.Length > 1);

            PlayerPrefs.SetInt("lastQuestion", questionIndex);

            // update information
            headlineLabel.text = questions[questionIndex].question;
            resultLabel.text = string.Empty;
        }

        #region Buttons

        public void HandleButtonClick(GameObject number)
        {
            if (resultLabel.text.Length < 2)
            {
                // The button's position in the list is the digit it enters. Example: pressing the
                // buttons at positions 1 and then 4 gives 14.
                int numberIndex = numberButtons.FindIndex(o => o == number);
                resultLabel.text += numberIndex.ToString();

                // Once two digits are in, the length check above ignores further presses until
                // UpdateData clears the text.
                if (resultLabel.text.Length == 2)
                {
                    bool success = CheckInput();
                    StartCoroutine(WaitAndHide(success));
                }
            }
        }

        protected override void HandleCloseButtonClickedEvent(GameObject go)
        {
            Hide(onFailure);
        }

        #endregion

        private bool WasContextApproved(string context)
        {
            // Approval stores the app version under viewed_ plus the context, so it lapses when
            // the version changes. With the setting off, no context counts as approved.
            string viewedVersion = PlayerPrefsManager.GetString("viewed_" + context, null);

            return Application.version.Equals(viewedVersion) && GameLogic.GameSettings.SaveParentalGateSuccess;
        }

        private void ApproveContext(string context)
        {
            // A null or empty context is never stored, so a gate shown with one always asks.
            if (!string.IsNullOrEmpty(context))
            {
                PlayerPrefsManager.SetString("viewed_" + context, Application.version);
            }
        }

        private IEnumerator WaitAndHide(bool success)
        {
            // One second to see the typed number, then one second of check mark or cross mark
            // before the dialog hides.
            yield return new WaitForSeconds(1.0f);

            NGUITools.SetActive(resultLabel.gameObject, false);
            NGUITools.SetActive(checkmark, success);
            NGUITools.SetActive(crossmark, !success);

            yield return new WaitForSeconds(1.0f);

            if (success)
            {
                if (GameLogic.GameSettings.SaveParentalGateSuccess)
                {
                    ApproveContext(context);
                }

                Hide(onSuccess);
            }
            else
            {
                Hide(onFailure);
            }
        }

        private bool CheckInput()
        {
            bool success = resultLabel.text.Equals(questions[questionIndex].result);

            return success;
        }
    }
}
