/*
 * Sets the required UILabel to the localized "Audience0" text on every enable; Start calls
 * OnEnable again, so on first activation the text is assigned twice.
 */
namespace CYVATRA.UI
{
    using elbeRo.General;
    using elbeRo.Localization;

    using UnityEngine;

    [AddComponentMenu("CYVATRA/UI/AudienceMessage"), RequireComponent(typeof(UILabel))]
    public sealed class AudienceMessage : CachedMonoBehaviour
    {
        private void Start()
        {
            this.OnEnable();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UILabel component = base.GetComponent<UILabel>();
            component.text = Localizer.Get("Audience0", null);
        }
    }
}
