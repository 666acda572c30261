/*
 * Pressing the ring locks the flip indicator, which assigns itself to indicator in its OnEnable.
 */
using UnityEngine;
using CYVATRA.Events;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI {
    [RequireComponent(typeof(UIButton))]
    [AddComponentMenu("CYVATRA/UI/UIFlipIndicatorRing")]
    public sealed class UIFlipIndicatorRing : UIBase {

        // Properties
        public UIFlipIndicator indicator { get; set; }

        // Methods
        private void OnPress() {
            indicator.Lock();
        }

    }
}
