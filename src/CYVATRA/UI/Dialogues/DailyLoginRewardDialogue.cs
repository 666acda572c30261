/*
 * Shows a coin amount in coinsLabel. Show stores the amount before ShowInternal, and
 * DailyLoginBonusDialogue opens this dialog after crediting a login bonus.
 */
using elbeRo.Extensions;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/LevelEditor/UI/Dialogues/Daily Login Reward Dialogue")]
    public sealed class DailyLoginRewardDialogue : AbstractDialog<DailyLoginRewardDialogue>
    {
        [SerializeField]
        private UILabel coinsLabel;

        private int coinAmount;

        public void Show(int coinAmount)
        {
            this.coinAmount = coinAmount;
            ShowInternal();
        }

        public override void UpdateData()
        {
            if (coinsLabel != null)
            {
                // Formatted with IntToStringCulture, like the bonus dialog's coin labels.
                coinsLabel.text = coinAmount.IntToStringCulture();
            }
        }
    }
}
