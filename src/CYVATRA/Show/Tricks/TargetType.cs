/*
 * Lists the target kinds a trick can aim at, with All as the first value.
 */
namespace CYVATRA.Show.Tricks
{
    public enum TargetType
    {
        All,
        Soccer,
        BasketBall
    }
}
