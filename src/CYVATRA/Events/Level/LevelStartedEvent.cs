/*
 * Level event adding no members to the generic base; only the type sets it apart.
 */
using CYVATRA.Level;

namespace CYVATRA.Events.Level
{
    public sealed class LevelStartedEvent<T> : AbstractLevelEvent<T> where T : ILevel
    {
        public LevelStartedEvent()
        {
        }
    }
}
