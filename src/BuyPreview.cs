using UnityEngine;

/// <summary>
/// Marks a preview dolphin of the shop: its costume is set by the shop, not from the saved
/// selection (see DolphinCostumes).
/// </summary>
[AddComponentMenu("CYVATRA/Shop/BuyPreview")]
public class BuyPreview : MonoBehaviour
{
}
