/*
 * Six unlock methods; Coins is zero and therefore the default.
 */
namespace CYVATRA.Shop.Packages.Unlockables
{
	public enum UnlockType
	{
		Coins,
		IAP,
		Video,
		Exclusive,
		InitiallyOwned,
		SpecialPrize
	}
}
