/*
 * Tweens a transform's scale to the configured scale while the button is triggered, using this
 * object's own transform unless another is assigned. The default of 0.98 shrinks the target by two
 * percent.
 */
using elbeRo.Annotations;
using UnityEngine;

namespace elbeRo.UI.UGUI.ButtonTweens
{
    [AddComponentMenu("elbeRo/UI/UGUI/UGUI: Tween Button Scale")]
    public class TweenButtonScale : AbstractButtonTween
    {
        [SerializeField] private Transform tweenTarget;

        [SerializeField] private Vector3 scale = new Vector3(0.98f, 0.98f, 0.98f);

        protected override AbstractTweenProperty CreateTweenProperty()
        {
            return new ScaleTweenProperty(scale, false);
        }

        protected override object GetTweenTarget()
        {
            return tweenTarget != null ? tweenTarget : (object) cachedTransform;
        }
    }
}
