/*
 * Pulses a loading widget. Each enable makes it invisible, then, after the configured delay,
 * ping-pongs its alpha between 0 and 1 with a one-second leg, repeating forever. Disabling kills
 * the widget's tweens, so enabling again does not stack a second pulse.
 */
using elbeRo.Legacy.NGUIExtensions.UI;
using UnityEngine;

namespace CYVATRA.UI
{
    [AddComponentMenu("CYVATRA/UI/UILoadingIndicator")]
    public sealed class UILoadingIndicator : UIBase
    {
        [SerializeField]
        private float delay;

        private UIWidget widget;

        protected override void Awake()
        {
            base.Awake();

            widget = GetComponent<UIWidget>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (widget)
            {
                widget.alpha = 0;
            }

            Go.to(widget, 1, new GoTweenConfig().floatProp("alpha", 1).setDelay(delay).setIterations(-1, GoLoopType.PingPong));
        }

        protected override void OnDisable()
        {
            if (widget)
            {
                Go.killAllTweensWithTarget(widget);
            }

            base.OnDisable();
        }
    }
}
