/*
 * Level event with no members of its own beyond the generic base.
 */
using CYVATRA.Level;

namespace CYVATRA.Events.Level
{
    public sealed class LockLevelEvent<T> : AbstractLevelEvent<T> where T : ILevel
    {
        public LockLevelEvent()
        {
        }
    }
}
