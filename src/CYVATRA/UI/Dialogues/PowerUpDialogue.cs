/*
 * Wires four optional buttons at awake, takes the two power-up items and the try-out flag in Show,
 * and fills the labels in UpdateData. Buying is left to the item itself. The try-out plays a
 * rewarded video through AdsManager, enables the combined power-up only on success and hides the
 * dialog either way. The shop button sets IsChangingToShop, hides the dialog and then opens the
 * shop's Powers category. The flag is cleared only when the shop calls back.
 */
using CYVATRA.Ads;
using CYVATRA.PowerUp;
using CYVATRA.UI.Shop;
using UnityEngine;

namespace CYVATRA.UI.Dialogues
{
    /// <summary>
    /// The power-up offer before a show: buy double jump or glide, try both for this show with a
    /// video, or go to the shop's power-ups.
    /// </summary>
    public class PowerUpDialogue : AbstractDialog<PowerUpDialogue>
    {
        [SerializeField]
        private GameObject doubleJumpButton;

        [SerializeField]
        private GameObject glideButton;

        [SerializeField]
        private GameObject tryOutButton;

        [SerializeField]
        private GameObject shopButton;

        [SerializeField]
        private UILabel doubleJumpLabel;

        [SerializeField]
        private UILabel glideLabel;

        private PowerUpItem doubleJump;
        private PowerUpItem glide;
        private bool allowTryOut;

        /// <summary>
        /// Set while the dialog switches to the shop, so the show's start leaves the menus alone meanwhile.
        /// </summary>
        public bool IsChangingToShop { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();
            // The click lambdas read the fields when clicked, so they use the items from the
            // latest Show call; a null item makes Buy do nothing.
            if (doubleJumpButton)
                UIEventListener.Get(doubleJumpButton).onClick = go => Buy(doubleJump);
            if (glideButton)
                UIEventListener.Get(glideButton).onClick = go => Buy(glide);
            if (tryOutButton)
                UIEventListener.Get(tryOutButton).onClick = HandleTryOutButtonClicked;
            if (shopButton)
                UIEventListener.Get(shopButton).onClick = HandleShopButtonClicked;
        }

        public void Show(PowerUpItem doubleJump, PowerUpItem glide, bool allowTryOut)
        {
            this.doubleJump = doubleJump;
            this.glide = glide;
            this.allowTryOut = allowTryOut;
            // Cleared on every Show so an earlier trip to the shop leaves no stale flag.
            IsChangingToShop = false;
            ShowInternal();
        }

        public override void UpdateData()
        {
            if (doubleJumpLabel && doubleJump)
                doubleJumpLabel.text = doubleJump.Name;
            if (glideLabel && glide)
                glideLabel.text = glide.Name;
            if (tryOutButton)
                tryOutButton.SetActive(allowTryOut && AdsManager.HasRewardedVideo());
        }

        public void CloseDialogue()
        {
            // Does nothing when the dialog is already closed.
            if (IsActive)
                Hide();
        }

        private void Buy(PowerUpItem item)
        {
            if (item)
                item.Buy();
        }

        private void HandleTryOutButtonClicked(GameObject go)
        {
            AdsManager.ShowRewardedVideo(success =>
            {
                if (success && PowerUpManager.Instance)
                {
                    PowerUpManager.Instance.EnablePowerUp(PowerUpType.DealDoubleJumpAndParachute, true);
                }
                // The dialog closes whether or not the video was watched to its end.
                Hide();
            });
        }

        private void HandleShopButtonClicked(GameObject go)
        {
            IsChangingToShop = true;
            // The flag is set before the hide starts, so it already holds while the dialog closes
            // and the shop opens.
            Hide(() => AbstractShopMenu.ActivateMenuWithCategory(ShopCategoryType.Powers, () => IsChangingToShop = false));
        }
    }
}
