/*
 * Two skill values: Airtime is zero and Speed is one.
 */
namespace CYVATRA.Game.Dolphin
{
    public enum Skill
    {
        Airtime,
        Speed
    }
}
