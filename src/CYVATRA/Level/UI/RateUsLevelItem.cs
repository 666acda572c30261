/*
 * This grid item shows a localized support title in place of level data. A click on it is passed
 * on to the RateUsWorld singleton's TryInteraction, with null as the argument, rather than opening
 * a level.
 */
using UnityEngine;
using elbeRo.Localization;
using CYVATRA.World;

namespace CYVATRA.Level.UI
{
    [AddComponentMenu("CYVATRA/UI/RateUs Level Item")]
    public sealed class RateUsLevelItem : AbstractLevelItem
    {
        [SerializeField]
        private UILabel title;

        [SerializeField]
        private UILabel giveRatingLabel;

        [SerializeField]
        private UILabel giveRatingButtonLabel;

        public override void UpdateData()
        {
            base.UpdateData();

            if (title)
            {
                title.text = Localizer.Get("WorldSelection.SupportUs", null);
            }
        }

        private void OnClick()
        {
            RateUsWorld.Instance.TryInteraction(null);
        }
    }
}
