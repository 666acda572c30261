/*
 * Lists the three outcomes a multiplayer match can end with.
 */
namespace CYVATRA.Multiplayer.Level
{
    public enum MatchResult
    {
        Win,
        Draw,
        Fail
    }
}
