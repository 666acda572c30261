/*
 * Suggests a stronger costume and leads to its purchase. Show asks ShopManager for a try-out
 * costume and opens only when one exists, UpdateData draws that stored costume's picture and coin
 * price, and the button wired in OnAwake hides the dialog before opening the ShopBuy menu on that
 * costume.
 */
using elbeRo.Extensions;
using CYVATRA.Game.Costumes;
using CYVATRA.Shop;
using CYVATRA.UI.Dialogues;
using elbeRo.Legacy.NGUIExtensions.Extension;
using UnityEngine;

namespace CYVATRA.UI.Menu
{
    /// <summary>
    /// After a weak show: suggests a stronger costume; its button opens that costume in the buy
    /// menu.
    /// </summary>
    public class TryMorePowerfulCostumeDialog : AbstractDialog<TryMorePowerfulCostumeDialog>
    {
        [SerializeField]
        private GameObject showButton;

        [SerializeField]
        private UISprite costumeSprite;

        [SerializeField]
        private UILabel priceLabel;

        private CostumeItem costume;

        protected override void OnAwake()
        {
            base.OnAwake();
            if (showButton)
                UIEventListener.Get(showButton).onClick = HandleShowButtonClicked;
        }

        /// <summary>
        /// Nothing opens when no stronger costume is left to buy.
        /// </summary>
        public bool Show()
        {
            costume = ShopManager.GetTryOutCostume(true, true);
            // When no costume is found, the && stops before ShowInternal, so the dialog stays
            // closed and Show returns false.
            return costume && ShowInternal();
        }

        public override void UpdateData()
        {
            if (costumeSprite)
                costumeSprite.ApplySerializedSprite(costume.PreviewImage, false, true);
            if (priceLabel)
                priceLabel.text = costume.CoinPrice.IntToStringCulture();
        }

        private void HandleShowButtonClicked(GameObject go)
        {
            // The costume is copied into a local because the field could be replaced by another
            // Show before Hide's callback runs.
            CostumeItem shown = costume;
            Hide(() =>
            {
                ShopManager.CurrentShopItem = shown;
                // Both the current shop item and the stored id are set before ShopBuy is
                // activated.
                PlayerPrefs.SetInt("CurrentBuyItem", shown.CostumeId);
                elbeRo.UI.Window.MenuManager.Instance.ActivateMenu("ShopBuy");
            });
        }
    }
}
