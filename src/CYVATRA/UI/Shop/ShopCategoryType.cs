/*
 * Three shop category values; Outfits is zero and the default.
 */
namespace CYVATRA.UI.Shop
{
	public enum ShopCategoryType
	{
		Outfits,
		Powers,
		Sale
	}
}
