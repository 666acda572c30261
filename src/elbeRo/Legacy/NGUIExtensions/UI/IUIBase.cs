using UnityEngine;

namespace elbeRo.Legacy.NGUIExtensions.UI
{
    /// <summary>
    /// What every NGUI-era UI element offers, whether it derives from UIBase or from another base.
    /// </summary>
    public interface IUIBase
    {
        Transform cachedTransform { get; }
        GameObject cachedGameObject { get; }
    }
}
