// Stand-in for the publisher SDK's reasons for a wallet change, as the game names them.
namespace SelriNex.Unity.Helpers.PlayerData
{
    public enum PlayerDataUpdateReasons
    {
        LevelComplete,
        BonusFeatures,
        Gift,
        RewardAds,
        ItemBought,
        DailyBonus
    }
}
