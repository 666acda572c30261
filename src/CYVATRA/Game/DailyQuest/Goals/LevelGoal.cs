/*
 * Goal for level events, matched by trigger, using a plain DailyQuestGoalRecord and a
 * LevelGoalController.
 */
using UnityEngine;

using CYVATRA.Game.DailyQuest.Controller;
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Game.DailyQuest.Goals
{
  [AddComponentMenu("Level")]
  public sealed class LevelGoal : AbstractDailyQuestGoal
  {
    /// <summary>
    /// PlayAnyLevel, as the first member, is what LevelGoalController compares when progress has no
    /// trigger. Unity saves the field as a number, so inserting members ahead of existing ones
    /// changes saved goals.
    /// </summary>
    public enum TriggerType
    {
      PlayAnyLevel,
      PlayMultiplayerLevel,
      WinMultiplayerLevel
    }

    [SerializeField]
    private TriggerType trigger;

    public TriggerType Trigger
    {
      get
      {
        return trigger;
      }
    }

    public override IDailyQuestGoalController CreateController(DailyQuestRecord questRecord, DailyQuestGoalRecord record)
    {
      return new LevelGoalController(questRecord, this, record);
    }

    public override DailyQuestGoalRecord CreateRecord(DailyQuestRecord questRecord, int cycles = 0)
    {
      return new DailyQuestGoalRecord(questRecord, this);
    }
  }
}
