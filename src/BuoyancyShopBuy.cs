using UnityEngine;

/// <summary>
/// The shop's buy-screen dolphin, which does not swim: it shows the costume's bubble trail on the
/// costume itself.
/// </summary>
[AddComponentMenu("CYVATRA/Shop/BuoyancyShopBuy")]
public class BuoyancyShopBuy : MonoBehaviour
{
    private GameObject trailInstance;

    public void ApplyBubbleTrailForShopBuyScreen(DolphinCostume costume)
    {
        if (trailInstance)
        {
            Destroy(trailInstance);
            trailInstance = null;
        }
        if (costume && costume.bubbleTrail)
        {
            trailInstance = Instantiate(costume.bubbleTrail, costume.transform);
        }
    }
}
