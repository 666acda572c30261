/*
 * Extension helpers for legacy NGUI elements. AttachToMenu looks up a named menu through
 * MenuManager and reparents the element under that menu's first UIPanel, or under the menu root if
 * there is none. It resets the element's scale and points any UIAnchor at the camera rendering its
 * layer, and it destroys the element when the menu is not found. WorldToViewport positions an
 * element at the screen spot of a world point in UI root units centered on the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using elbeRo.UI.Window;
using Logger = elbeRo.Logging.Logger;

namespace elbeRo.Legacy.NGUIExtensions.Extension
{
    /// <summary>
    /// This class will be removed!
    /// </summary>
    [System.Obsolete("This will be removed sooner later, please don't use it anymore")]
    public static class UIExtension
    {
        /// <summary>
        /// Does nothing at all if no MenuManager instance exists, so the element is neither
        /// attached nor destroyed.
        /// </summary>
        public static void AttachToMenu(this elbeRo.Legacy.NGUIExtensions.UI.UIBase uiElement, string menuName)
        {
            if (elbeRo.Singleton.MonoBehaviourSingleton<elbeRo.UI.Window.MenuManager>.Instance)
            {
                elbeRo.UI.Window.Menu targetMenu = elbeRo.Singleton.MonoBehaviourSingleton<elbeRo.UI.Window.MenuManager>.Instance.GetMenu(menuName);
                // An unknown menu name destroys the element immediately rather than leaving it
                // unparented.
                if (targetMenu)
                {
                    GameObject selMenu = targetMenu.gameObject;
                    // A panel child is preferred as parent so the element is drawn by that panel;
                    // otherwise the menu object itself is used.
                    UIPanel panel = selMenu.GetComponentInChildren<UIPanel>();
                    if (panel)
                        selMenu = panel.gameObject;

                    uiElement.transform.parent = selMenu.transform;
                    // Reparenting keeps world scale, so local scale is reset to one to match the
                    // new parent's space.
                    uiElement.transform.localScale = Vector3.one;

                    // The anchor camera is chosen by the element's layer so anchoring uses the
                    // camera that actually draws it.
                    Camera cam = NGUITools.FindCameraForLayer(uiElement.gameObject.layer);
                    if (cam)
                    {
                        Camera myCam = cam.GetComponent<Camera>();
                        UIAnchor anchor = uiElement.GetComponent<UIAnchor>();
                        if (anchor)
                        {
                            anchor.uiCamera = myCam;
                        }
                    }
                }
                else
                    GameObject.Destroy(uiElement.gameObject, 0.0f);
            }
        }

        /// <summary>
        /// Same parenting, scale and anchor steps as the UIBase overload, applied to a plain NGUI
        /// widget.
        /// </summary>
        public static void AttachToMenu(this UIWidget uiElement, string menuName)
        {
                elbeRo.UI.Window.Menu targetMenu = elbeRo.Singleton.MonoBehaviourSingleton<elbeRo.UI.Window.MenuManager>.Instance.GetMenu(menuName);
                if (targetMenu)
                {
                    GameObject selMenu = targetMenu.gameObject;
                    UIPanel panel = selMenu.GetComponentInChildren<UIPanel>();
                    if (panel)
                        selMenu = panel.gameObject;

                    uiElement.transform.parent = selMenu.transform;
                    uiElement.transform.localScale = Vector3.one;

                    Camera cam = NGUITools.FindCameraForLayer(uiElement.gameObject.layer);
                    if (cam)
                    {
                        Camera myCam = cam.GetComponent<Camera>();
                        UIAnchor anchor = uiElement.GetComponent<UIAnchor>();
                        if (anchor)
                            anchor.uiCamera = myCam;
                    }
                }
                else
                    GameObject.Destroy(uiElement.gameObject, 0.0f);
        }

        /// <summary>
        /// Uses Camera.main, so the call is silently skipped when no main camera exists.
        /// </summary>
        public static void WorldToViewport(this elbeRo.Legacy.NGUIExtensions.UI.UIBase uiElement, Vector3 worldPosition)
        {
            uiElement.WorldToViewport(worldPosition, Camera.main);
        }

        public static void WorldToViewport(this elbeRo.Legacy.NGUIExtensions.UI.UIBase uiElement, Vector3 worldPosition, Camera camera)
        {
            if (!camera)
                return;

            // Half extents in UI units: height comes from the root's active height and width from
            // that height times the screen aspect. For example, activeHeight 720 at 1920x1080
            // gives maxWidth 640 and maxHeight 360.
            var maxWidth = elbeRo.Legacy.NGUIExtensions.UI.UIBase.Root.activeHeight *
                           (((float)Screen.width) / ((float)Screen.height)) *
                           0.5f;
            var maxHeight = elbeRo.Legacy.NGUIExtensions.UI.UIBase.Root.activeHeight * 0.5f;
            var viewport = camera.WorldToViewportPoint(worldPosition);
            // Maps viewport 0..1 to -1..1 around the screen center and drops depth. Continuing the
            // example, viewport (0.75, 0.5) becomes (0.5, 0) and then the local position (320, 0).
            viewport = viewport * 2 - Vector3.one;
            viewport.z = 0;
            viewport.x *= maxWidth;
            viewport.y *= maxHeight;
            uiElement.cachedTransform.localPosition = viewport;
        }
    }
}
