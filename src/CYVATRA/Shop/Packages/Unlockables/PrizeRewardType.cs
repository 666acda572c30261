/*
 * Four reward kinds, from Coins at zero through Random at three.
 */
namespace CYVATRA.Shop.Packages.Unlockables
{
    public enum PrizeRewardType
    {
        Coins,
        Costume,
        DressUpItem,
        Random
    }
}
