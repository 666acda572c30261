/*
 * Base tweener that starts its tween whenever NGUI sends this object a click.
 */
using UnityEngine;

namespace welviTix.NGUIExtensions.UI.ButtonTweens
{
    [AddComponentMenu("")]
    public abstract class AbstractUIButtonClickTween : AbstractUIButtonTweener
    {
        protected virtual void OnClick()
        {
            StartTween();
        }
    }
}
