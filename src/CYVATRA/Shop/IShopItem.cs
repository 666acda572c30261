/*
 * Shop item contract that exposes only a read-only IsVisible flag.
 */
namespace CYVATRA.Shop
{
    public interface IShopItem
    {
		bool IsVisible { get; }
    }
}
