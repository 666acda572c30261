using UnityEngine;
using elbeRo.General;

namespace elbeRo.Legacy.NGUIExtensions.UI
{
    /// <summary>
    /// Base of the NGUI-era UI components: the cached transform and game object, and the scene's
    /// UIRoot, looked up once and kept until it is destroyed.
    /// </summary>
    public class UIBase : CachedMonoBehaviour, IUIBase
    {
        private static UIRoot root;

        public static UIRoot Root
        {
            get
            {
                if (!root)
                {
                    root = FindObjectOfType<UIRoot>();
                }
                return root;
            }
        }
    }
}
