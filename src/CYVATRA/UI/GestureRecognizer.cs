/*
 * Detects taps by comparing the input state from frame to frame. A press records its start
 * position and time. On release, the static onGestureTab event is raised with the start position
 * if the pointer moved at most TabDelta and the press lasted less than TabTime seconds. TouchEnd
 * raises the event directly with the touch position.
 */
namespace CYVATRA.UI
{
    using elbeRo.General;
    using elbeRo.Input;

    using UnityEngine;

    [AddComponentMenu("EvdaTia/Input/GestureRecognizer")]
    public class GestureRecognizer : CachedMonoBehaviour
    {
        private bool hasTouch;
        public static event GestureTabDelegate onGestureTab;
        private Vector3 startTabPosition;
        private float startTabTime;
        [SerializeField]
        private float TabDelta = 1f;
        [SerializeField]
        private float TabTime = 0.1f;
        private Vector3 currentInputPosition;

        private void Update()
        {
            // Last frame's state; the change between it and the new value marks a press or a
            // release.
            bool hasTouch = this.hasTouch;
            this.hasTouch = InputHelper.IsInputAvailable();
            if (this.hasTouch)
            {
                // Refreshed only while input is present, so on release this holds the last pressed
                // position.
                this.currentInputPosition = InputHelper.GetInputScreenPosition();
            }
            if (this.hasTouch && !hasTouch)
            {
                this.startTabPosition = this.currentInputPosition;
                this.startTabTime = Time.time;
            }
            else if (!this.hasTouch && hasTouch)
            {
                float sqrMagnitude = (this.startTabPosition - this.currentInputPosition).sqrMagnitude;
                // Compares squared distances to avoid a square root. With TabDelta 1 and TabTime
                // 0.1, a 0.15 s press is not a tap, however little it moved.
                if (((sqrMagnitude <= (this.TabDelta * this.TabDelta)) && ((Time.time - this.startTabTime) < this.TabTime)) && (onGestureTab != null))
                {
                    onGestureTab(this.startTabPosition);
                }
            }
        }

        private void TouchEnd(Touch evt)
        {
            if (onGestureTab != null)
            {
                onGestureTab(evt.position);
            }
        }

        public delegate void GestureTabDelegate(Vector3 screenPosition);
    }
}
