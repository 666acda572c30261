using CYVATRA.Game.Missions.Records;

namespace CYVATRA.Events
{
    /// <summary>
    /// Sent when a mission ends, succeeded or failed; it holds the quest record concerned.
    /// </summary>
    public sealed class QuestFinished : GameEvent
    {
        public QuestRecord Quest { get; set; }

        public override void OnReturnedToPool()
        {
            base.OnReturnedToPool();
            Quest = null;
        }
    }
}
