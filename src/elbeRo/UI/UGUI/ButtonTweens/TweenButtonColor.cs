/*
 * Tweens the color of the assigned Image to the configured color while the button is triggered.
 * Without an assigned Image it tweens the Graphic on this object, and if neither exists the tween
 * target is null.
 */
using elbeRo.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace elbeRo.UI.UGUI.ButtonTweens
{
    [AddComponentMenu("elbeRo/UI/UGUI/UGUI: Tween Button Color")]
    public class TweenButtonColor : AbstractButtonTween
    {
        [SerializeField] private Image tweenTarget;

        [SerializeField] private Color color = Color.white;

        protected override AbstractTweenProperty CreateTweenProperty()
        {
            return new ColorTweenProperty("color", color, false);
        }

        protected override object GetTweenTarget()
        {
            return tweenTarget != null ? tweenTarget : (object)GetComponent<Graphic>();
        }
    }
}
