/*
 * Holds a button identifier. Awake builds a one-entry dictionary once, keyed "Button ID" with the
 * value from CreateId, which subclasses can override to derive the id another way. usePressed
 * chooses between the click handler and the press handler.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.UI
{
    [AddComponentMenu("CYVATRA/UI/UITrackButtonClick")]
    public class UITrackButtonClick : UIBase
    {
        public string id;

        public bool usePressed;

        private Dictionary<string, string> dictionary;

        protected override void Awake()
        {
            base.Awake();

            dictionary = new Dictionary<string, string>
            {
                { "Button ID", CreateId() }
            };
        }

        private void OnClick()
        {
            if (!usePressed)
            {
            }
        }

        private void OnPress(bool pressed)
        {
            if (pressed && usePressed)
            {
            }
        }

        protected virtual string CreateId()
        {
            return id;
        }
    }
}
