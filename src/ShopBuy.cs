/*
 * Drives the shop's buy view for the costume whose ID is stored under the "CurrentBuyItem"
 * preference. UpdateData runs on every enable, loads that costume and fills the price, stat and
 * cost labels. A click then does one of three things: it starts an in-app purchase behind the
 * parental gate, sends the player to a coins menu when the costume is unaffordable, or opens the
 * Shop menu and buys the costume through the ShopGrid there.
 */
using UnityEngine;
using CYVATRA.Game.Costumes;
using CYVATRA.Platform.IAP;
using CYVATRA.Shop;
using CYVATRA.Social;
using CYVATRA.UI;
using CYVATRA.UI.Dialogues;
using elbeRo.Localization;
using elbeRo.Platform;
using elbeRo.Singleton;
using elbeRo.UI.Window;

/// <summary>
/// Controls the button / label / etc. for buy / choose costume menu based on current selection in shop window.
/// </summary>
[AddComponentMenu("CYVATRA/Shop/Shop Buy")]
public class ShopBuy : MonoBehaviour
{
    public UILabel costLabel;
    public UILabel notEnoughCreditsLabel;
    public UISprite billSprite;
    public UISprite coinSprite;

    public GameObject buyButton;
    //Requirements
    public UILabel speed;
    public UILabel airTime;

    [SerializeField]
    private UILabel buttonLabel;

    /// <summary>
    /// Costume loaded by UpdateData; it keeps its previous value when the stored ID is -1 or
    /// unknown.
    /// </summary>
    private CostumeItem selected;

    private void OnEnable()
    {
        UpdateData();        
    }

    private void OnClick()
    {
        if (selected.UnlockViaIAP)
        {
            MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS(null, false, null, null, () =>
            {
                Singleton<IAPManager>.Instance.PurchaseItem(selected.IapItem.Sku);
            }, null);
        }
        else
        {
            if (!selected.CanAfford)
            {
                string nextMenu = "MoreCoins";
                // The coins offer menu is used until this preference reads true; after that, the
                // plain coins menu.
                bool expired = PlayerPrefsManager.GetBool("Coins.Offer.Expired");
                if (!expired)
                {
                    nextMenu = "MoreCoinsOffer";
                }
                // The menu switch happens between fade out and fade in, while the screen is faded.
                CameraFade.FadeOut(() =>
                {
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(nextMenu, null, MenuDeactivationType.Hide);
                    CameraFade.FadeIn();
                });
            }
            else
            {
                // Buying happens only after the Shop menu reports activation, through
                // OnShopMenuActivated.
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("Shop", () => OnShopMenuActivated(MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("Shop")), MenuDeactivationType.Deactivate);
            }
        }
    }

    private void OnShopMenuActivated(Menu menu)
    {
        if (menu)
        {
            // Searches inactive children too and uses the first ShopGrid found.
            ShopGrid shopGrid = menu.GetComponentsInChildren<ShopGrid>(true)[0];
            if (shopGrid && selected != null)
            {
                shopGrid.Buy(selected);

				// Achievements are checked only on this path, after ShopGrid.Buy.
				AchievementChecker.CheckAndReportAmazingAchievement ();
				AchievementChecker.CheckAndReportShoppingAchievements ();
            }
        }
    }

    private void UpdateBuy()
    {
        if (selected)
        {
            // The button shows only for a costume that is not yet owned and is affordable.
            bool buy = !selected.IsBought && selected.CanAfford;
			if (buyButton != null) NGUITools.SetActive(buyButton, buy);
        }
    }

    public void UpdateData()
    {
        // -1 is the default when nothing was stored and counts as no selection, leaving every
        // label unchanged.
        int buyItemId = PlayerPrefs.GetInt("CurrentBuyItem", -1);
        if (buyItemId != -1 && CostumeDatabase.GetCostumeItem(buyItemId))
        {
            selected = CostumeDatabase.GetCostumeItem(buyItemId);

            string price = string.Empty;
            // IAP costumes show the store price only while connected; otherwise, and for coin
            // costumes, the button reads the localized "Buy".
            if (selected.UnlockViaIAP && Singleton<IAPManager>.Instance.IsConnected)
            {
                Singleton<IAPManager>.Instance.GetPrice(selected.IapItem.Sku, out price);
                if (buttonLabel != null) buttonLabel.text = price;
            }
            else
            {
                if (buttonLabel != null) buttonLabel.text = Localizer.Get("Buy");
            }

            if (airTime)
            {
                // Stats are fractions shown as percent: 0.85 becomes "85%", and 1.234 rounds to
                // "123%".
                int integer = Mathf.RoundToInt((selected.AirTime * 100));
                airTime.text = integer.ToString() + "%";
                // Green when the selected costume's air time exceeds the current costume's, white
                // otherwise; IAP costumes are then recolored yellow.
                airTime.color =
                    CostumeManager.CurrentCostume.AirTime < selected.AirTime ?
                        Color.green : CostumeManager.CurrentCostume.AirTime > selected.AirTime ?
                        Color.white : Color.white;
                if (selected.UnlockViaIAP)
                {
                    airTime.color = Color.yellow;
                }
            }

            if (speed)
            {
                int integer = Mathf.RoundToInt((selected.Speed * 100));
                speed.text = integer.ToString() + "%";
                speed.color =
                    CostumeManager.CurrentCostume.Speed < selected.Speed ?
                        Color.green : CostumeManager.CurrentCostume.Speed > selected.Speed ?
                        Color.white : Color.white;
                if (selected.UnlockViaIAP)
                {
                    speed.color = Color.yellow;
                }
            }

            if (costLabel)
            {
                // The coin price is written for every costume, IAP ones included.
                costLabel.text = selected.Price.ToString();
            }
        }
    }

}
