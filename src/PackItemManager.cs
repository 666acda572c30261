/*
 * Holds the configured shop pack items, looks them up by Id, and picks a one-time special offer to
 * show after a finished level. Each frame it also shows a rotate-screen dialog when the screen is
 * not wider than tall, and hides it otherwise.
 */
using System.Collections.Generic;
using CYVATRA.UI.Dialogues;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using UnityEngine;

/// <summary>
/// Initiates the special offers shop pack items and determines when they should be shown.
/// </summary>
[AddComponentMenu("CYVATRA/Shop/PackItemManager")]
public class PackItemManager : MonoBehaviourSingleton<PackItemManager>
{
    [SerializeField]
    private List<ShopPackItem> packItems;

    public List<ShopPackItem> PackItems
    {
        get { return packItems; }
        set { packItems = value; }
    }

    public void Update()
    {
        float aspectRatio = (float) Screen.width/ (float) Screen.height;
        // Width over height at or below 1 means portrait or square. 1080x1920 gives 0.5625 and
        // shows the dialog, and Show is called again on every such frame. 1920x1080 gives about
        // 1.78 and hides it unless it is already hiding.
        if (aspectRatio<=1.0f)
            MonoBehaviourSingleton<RotateScreenDialogue>.Instance.Show();
        else if (!MonoBehaviourSingleton<RotateScreenDialogue>.Instance.IsHiding)
            MonoBehaviourSingleton<RotateScreenDialogue>.Instance.Hide();
    }

    public void TryShowOffer(int currentLevelId, ref string nextMenu)
    {
        for (int i = 0; i < packItems.Count; i++)
        {
            // Level IDs repeat every 18, so levels 2 and 20 both give 2 and match a pack whose
            // ShowOnLevelFinished is 2. The first eligible pack in list order wins and the loop
            // stops.
            if (currentLevelId % 18 == packItems[i].ShowOnLevelFinished)
            {
                var packItem = packItems[i];
                if (!packItem.TooManyUnlockedCostumes && !packItem.OfferShownAlready)
                {
                    nextMenu = "ShopOutfitBuy";
                    // The caller's nextMenu and the shown flag change even when the menu lookup
                    // below finds nothing.
                    packItem.OfferShownAlready = true;

                    var menu = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu(nextMenu);
                    if (menu)
                    {
                        var offerPackItem = menu.GetComponentInChildren<OfferShopPackItem>(true);
                        offerPackItem.SetCostumes(packItem.Costumes, packItem.FlipHorizontally);
                        offerPackItem.UpdateLabels(packItem);
                    }

                    break;
                }
            }
        }
    }

    public ShopPackItem GetPack (int id)
    {
        // Linear search that returns the first pack with the given Id, or null when none matches.
        for (var i = 0; i < packItems.Count; i++)
        {
            if (packItems[i].Id == id)
            {
                return packItems[i];
            }
        }

        return null;
    }
}
