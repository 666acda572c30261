/*
 * Level event adding nothing to the generic base; handlers distinguish it by type.
 */
using CYVATRA.Level;

namespace CYVATRA.Events.Level
{
    public sealed class UnlockLevelEvent<T> : AbstractLevelEvent<T> where T : ILevel
    {
        public UnlockLevelEvent()
        {
        }
    }
}
