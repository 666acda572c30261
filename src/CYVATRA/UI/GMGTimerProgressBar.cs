/*
 * Keeps a visibility flag and applies it to its GameObject with NGUITools.SetActive on each
 * enable. Setting visible only stores the flag and calls OnVisibleChanged, which has no body, so
 * the flag takes effect at the next enable.
 */
namespace CYVATRA.UI
{
    using elbeRo.General;

    using UnityEngine;

    [AddComponentMenu("CYVATRA/UI/GMGTimerProgressBar")]
    public sealed class GMGTimerProgressBar : CachedMonoBehaviour
    {
        private bool m_visible;

        private void OnVisibleChanged()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            NGUITools.SetActive(base.gameObject, this.visible);
        }

        public bool visible
        {
            get => 
                this.m_visible;
            set
            {
                this.m_visible = value;
                this.OnVisibleChanged();
            }
        }
    }
}
