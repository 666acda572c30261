/*
 * Shows trainer messages one at a time in a dialog with a label and an optional image. When
 * IsHiding is true, Show displays the message at once. Otherwise the message is queued and Hide is
 * requested. ShowInternal gets one callback that shows the next queued message and another that
 * starts the timed hide. Label text is localized and word-wrapped to a line length scaled per
 * language.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.General;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.UI.Dialogues
{
    public sealed class UITrainerOverlay : AbstractDialog<UITrainerOverlay>
    {
        #region Properties

        [SerializeField] private UILabel label;
        [SerializeField] private UITexture image;
        private Coroutine hideCoroutine;
        /// <summary>
        /// Incremented by each Show while hiding and by HideAll. A timed hide captures the value
        /// and does nothing if it has changed. For example, a Show with time 3 captures 5, a later
        /// Show raises the value to 6, and the first timer's Hide is skipped.
        /// </summary>
        private int hideVersion;

        #endregion


        #region Trainer Message

        [System.Serializable]
        public class TrainerMessage
        {
            public string text;
            public float time;
            public Texture image;
            public bool immediately;
            public TrainerMessage(string str, float t, Texture i, bool im)
            {
                text = str;
                time = t;
                image = i;
                immediately = im;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// These factors scale maxLineLength for the named languages; other languages use it
        /// unscaled. For example, 40 × 0.33 truncates to 13 for Chinese.
        /// </summary>
        [SerializeField] private float chineseLengthFactor = 0.33f;
        [SerializeField] private float koreanLengthFactor = 0.50f;
        [SerializeField] private float japaneseLengthFactor = 0.33f;
        [SerializeField] private float russianLengthFactor = 1.0f;
        /// <summary>
        /// Replaced by any positive length passed to Show, and the new value stays for later
        /// messages.
        /// </summary>
        [SerializeField] private int maxLineLength = 40;

        public void Show(string locaID = "", float time = 0, Texture image = null, bool immediately = false, int length = -1)
        {
            if (IsHiding)
            {
                int version = ++hideVersion;
                if (label)
                    UpdateLabel(locaID, length);

                if (this.image && image)
                {
                    this.image.mainTexture = image;
                    this.image.MakePixelPerfect();
                }

                ShowInternal(() => 
                { 
                    if (items.Count > 0) 
                    { 
                        var trainerMessage = items.Dequeue(); 
                        Show(trainerMessage.text, trainerMessage.time, trainerMessage.image, trainerMessage.immediately); 
                    } 
                }, 
                () =>
                { 
                    if (time > 0)  
                        hideCoroutine = Coroutine.WaitForSeconds(time, () => { if (version == hideVersion) Hide(); });
                });
            }
            else
            {
                // The message waits in the queue. A queued message is shown later by the dequeue
                // callback that an earlier Show passed to ShowInternal, and it is shown without a
                // length.
                items.Enqueue(new TrainerMessage(locaID, time, image, immediately));
                Hide();
            }
        }

        public void HideAll()
        {
            // Raising the version first stops any pending timed hide from acting, and clearing the
            // queue stops the dequeue callback from showing more messages.
            ++hideVersion;
            items.Clear();
            Hide();
        }

        #endregion

        #region Queue Methods

        Queue<TrainerMessage> items = new Queue<TrainerMessage>();

        #endregion

        #region Private Methods
        /// <summary>
        /// Remembered so OnLocalize can rebuild the text in a new language.
        /// </summary>
        string lastLocalID = string.Empty;

        private void UpdateLabel(string locaID, int length)
        {
            lastLocalID = locaID;
            if (length > 0)
                maxLineLength = length;
            string str = elbeRo.Localization.Localizer.Get(locaID);
            int maxLength = maxLineLength;
            switch (elbeRo.Localization.Localizer.CurrentLanguage)
            {
                case "Russian":
                    maxLength = (int)(maxLength * russianLengthFactor);
                    break;
                case "Korean":
                    maxLength = (int)(maxLength * koreanLengthFactor);
                    break;
                case "Japanese":
                    maxLength = (int)(maxLength * japaneseLengthFactor);
                    break;
                case "Chinese":
                    maxLength = (int)(maxLength * chineseLengthFactor);
                    break;
                default:
                    break;
            }

            // Greedy wrap. A word that would push the line past maxLength starts a new line unless
            // nothing has been written yet, and a word longer than maxLength stays whole. With
            // maxLength 10, "aa bbbb cccccc" gives "aa bbbb" (7 characters) and then "cccccc" on a
            // new line, because 7 + 6 exceeds 10.
            var words = str.Split(' ', '\n');
            string result = string.Empty;
            int currentLength = 0;
            for (int i = 0; i < words.Length; ++i)
            {
                if (currentLength + words[i].Length > maxLength)
                {
                    if (result.Length > 0)
                    {
                        result += "\r\n";
                        currentLength = 0;
                    }
                    result += words[i];
                    currentLength += words[i].Length;
                }
                else
                {
                    if (currentLength > 0)
                    {
                        result += " ";
                        ++currentLength;
                    }
                    result += words[i];
                    currentLength += words[i].Length;
                }
            }

            label.text = result;
        }

        /// <summary>
        /// Re-wraps the last text in the current language; -1 keeps the stored maxLineLength.
        /// </summary>
        protected override void OnLocalize()
        {
            UpdateLabel(lastLocalID, -1);
        }

        #endregion


        #region AbstractDialog

        public override void UpdateData() { }

        #endregion
    }
}
