/*
 * Daily quest event adding nothing to its base; only the type differs.
 */
namespace CYVATRA.Events.DailyQuest
{
    public sealed class DailyQuestChangedEvent : AbstractDailyQuestEvent
    {
        public DailyQuestChangedEvent()
        {
        }
    }
}
