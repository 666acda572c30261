/*
 * Base for pooled daily quest events, carrying the quest record and clearing it once the event
 * returns to the pool.
 */
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Events.DailyQuest
{
    public abstract class AbstractDailyQuestEvent : GameEvent
    {
        protected AbstractDailyQuestEvent()
        {
        }

        public DailyQuestRecord Quest { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();

            Quest = null;
        }
    }
}
