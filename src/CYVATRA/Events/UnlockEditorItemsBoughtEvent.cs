/*
 * Pooled game event without data; its type is the whole message.
 */
namespace CYVATRA.Events
{
    public sealed class UnlockEditorItemsBoughtEvent : GameEvent
    {
        public UnlockEditorItemsBoughtEvent()
        {
        }
    }
}
