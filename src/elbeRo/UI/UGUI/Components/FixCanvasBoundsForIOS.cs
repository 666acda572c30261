/*
 * Stretches a RectTransform, by default this object's own, over a rectangle given in screen pixels
 * by turning that rectangle into anchors. It checks the rectangle in Awake and every frame and
 * writes anchors only when the rectangle changed. GetSafeArea returns the whole screen, so the
 * anchors become (0,0) and (1,1).
 */
using elbeRo.Annotations;
using elbeRo.General;
using UnityEngine;

namespace elbeRo.UI.UGUI.Components
{
    public class FixCanvasBoundsForIOS : CachedMonoBehaviour
    {
        [SerializeField] 
        private RectTransform target;
        
        /// <summary>
        /// Starts as an empty rect so the first check applies the anchors.
        /// </summary>
        private Rect lastSafeArea = new Rect(0, 0, 0, 0);
        
        public RectTransform Target
        {
            get
            {
                if (target == null)
                {
                    target = cachedRectTransform;
                }
                return target;
            }
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            UpdateSafeArea();
        }

        [UsedImplicitly]
        private void Update()
        {
            UpdateSafeArea();
        }
        
        private void UpdateSafeArea()
        {
            Rect safeArea = GetSafeArea();
            
            if (safeArea != lastSafeArea)
            {
                ApplySafeArea(safeArea);
            }
        }
        
        private void ApplySafeArea(Rect area)
        {
            // Dividing the pixel corners by the screen size gives the anchors. On a 1080x1920
            // screen, a rect at (0,100) sized 1080x1720 yields anchors from (0,0.052) to
            // (1,0.948).
            var anchorMin = area.position;
            var anchorMax = area.position + area.size;
            
            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;

            Target.anchorMin = anchorMin;
            Target.anchorMax = anchorMax;

            lastSafeArea = area;
        }
        
        private Rect GetSafeArea()
        {
            return new Rect(0f, 0f, Screen.width, Screen.height);
        }
    }
}
