/*
 * Outcome of a multiplayer match from one player's side.
 */
namespace CYVATRA.Multiplayer.Score
{
    public enum MatchResult
    {
        Win = 0,
        Draw,
        Fail
    }
}
