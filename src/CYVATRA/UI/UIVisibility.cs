using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;

namespace CYVATRA.UI {
    /// <summary>
    /// Shows or hides the widgets and colliders under this object while the object itself stays
    /// active, so it can still be found and keep running. Hidden until made visible.
    /// </summary>
    [AddComponentMenu("CYVATRA/UI/UIVisibility")]
    public class UIVisibility : UIBase {

        [SerializeField] private bool isVisible;

        public bool visible {
            get { return isVisible; }
            set {
                isVisible = value;
                Apply();
            }
        }

        protected override void OnEnable() {
            base.OnEnable();
            Apply();
        }

        private void Apply() {
            foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true)) {
                widget.enabled = isVisible;
            }
            foreach (Collider col in GetComponentsInChildren<Collider>(true)) {
                col.enabled = isVisible;
            }
        }
    }
}
