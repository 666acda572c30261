/// <summary>
/// The pack entry of the pack offer menu shown after a level.
/// </summary>
public class OfferShopPackItem : UIShopPackItem
{
}
