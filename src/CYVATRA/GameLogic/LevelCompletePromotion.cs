/*
 * Three promotion values; TemptToBuy is zero and therefore the default.
 */
namespace CYVATRA.GameLogic
{
    public enum LevelCompletePromotion
    {
        TemptToBuy,
        SurpriseChest,
        PackPromotion
    }
}
