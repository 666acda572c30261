/*
 * Pairs a daily quest goal record with a boolean check against a progress event.
 */
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Game.DailyQuest.Controller
{
    public interface IDailyQuestGoalController
    {
        DailyQuestGoalRecord Record { get; }
        bool CheckProgressEvent(DailyQuestProgress progress);
    }
}
