using UnityEngine;

namespace welviTix.NGUIExtensions.UI.ButtonTweens
{
    /// <summary>
    /// Base of the NGUI button tweens: the shared button tweener (one tween played forward by
    /// StartTween and backwards by StopTween), driven here by NGUI's click, press and hover events.
    /// </summary>
    [AddComponentMenu("")]
    public abstract class AbstractUIButtonTweener : elbeRo.UI.ButtonTweens.AbstractButtonTweener
    {
    }
}
