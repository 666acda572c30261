/*
 * Dialog that shows a costume's preview image once Show has stored the costume; the OK button
 * hides it.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Game.Costumes;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    [AddComponentMenu("CYVATRA/LevelEditor/UI/Dialogues/Costume Reward Dialogue")]
    public sealed class CostumeRewardDialogue : AbstractDialog<CostumeRewardDialogue>
    {
        [SerializeField]
        private GameObject okButton;

        [SerializeField, VerifyNotNull]
        private UILabel titleLabel;

        [SerializeField, VerifyNotNull]
        private UISprite costumeSprite;

        private CostumeItem costume;

        protected override void OnAwake()
        {
            base.OnAwake();

            if (okButton)
            {
                // Assigning with = replaces any handler already on the OK button's listener.
                UIEventListener.Get(okButton).onClick = HandleOKButtonClickEvent;
            }
        }

        public void Show(CostumeItem costume)
        {
            // UpdateData dereferences this field, so Show needs a non-null costume and must store
            // it before ShowInternal.
            this.costume = costume;
            ShowInternal();
        }

        public override void UpdateData()
        {
            costumeSprite.ApplySerializedSprite(costume.PreviewImage, false, true);
        }

        private void HandleOKButtonClickEvent(GameObject go)
        {
            Hide();
        }
    }
}
