/*
 * Renders the support-us entry of the level grid and handles its click. A refresh enables both
 * rating labels and sets the title from the localized WorldSelection.SupportUs string. A click
 * opens the store page and stores a flag that suppresses the rate-the-app dialog.
 */
using CYVATRA.Level;
using UnityEngine;

namespace CYVATRA.UI.Level
{
    [AddComponentMenu("CYVATRA/UI/RateUs Level Item")]
    public sealed class UILevelCYVATRAComingSoonItem : AbstractLevelItem<LevelCYVATRAComingSoon>
    {
        [SerializeField] private UILabel title;
        [SerializeField] private UILabel giveRatingLabel;
        [SerializeField] private UILabel giveRatingButtonLabel;

        public override void UpdateData()
        {
            base.UpdateData();

            // Both label toggles run inside this check, so whenever they run the level is set and
            // both labels end up enabled.
            if (this.Level)
            {
                if (this.giveRatingButtonLabel)
                {
                    this.giveRatingButtonLabel.enabled = this.Level != null;
                }

                if (this.giveRatingLabel)
                {
                    this.giveRatingLabel.enabled = this.Level != null;
                }

                if (this.title)
                {

                    this.title.text = AutoCreatedMonoBehaviourSingleton<Localizer>.Instance.GetLocalizedString("WorldSelection.SupportUs", null);
                }
            }
        }

        /// <summary>
        /// Called from the inspector.
        /// </summary>
        private void OnClick()
        {
            this.TryTrackRateUsClick();

            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.dolphinshow");
            PlayerPrefsManager.SetBool("SuppressRateTheAppDialog", true);
        }
        
        private void TryTrackRateUsClick()
        {
        }
    }
}
