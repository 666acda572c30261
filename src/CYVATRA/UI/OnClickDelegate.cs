/*
 * Relays an OnClick call on this component to subscribers of the parameterless OnClicked event,
 * and does nothing when no one is subscribed.
 */
namespace CYVATRA.UI
{
    using elbeRo.AssetVerifier.Attributes;
    using elbeRo.General;
    using elbeRo.UI.Window;

    using UnityEngine;

    [AddComponentMenu("EvdaTia/UI/OnClickDelegate")]
    public sealed class OnClickDelegate : CachedMonoBehaviour
    {
        public event ClickDelegate OnClicked;

        private void OnClick()
        {
            if (OnClicked != null)
            {
                OnClicked();
            }
        }

        public delegate void ClickDelegate();
    }
}
