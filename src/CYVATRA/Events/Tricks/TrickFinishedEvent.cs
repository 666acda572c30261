/*
 * Trickset event adding no members; only its type sets it apart.
 */
namespace CYVATRA.Events.Tricks
{
    public sealed class TrickFinishedEvent : AbstractTricksetEvent
    {
        public TrickFinishedEvent()
        {
        }
    }
}
