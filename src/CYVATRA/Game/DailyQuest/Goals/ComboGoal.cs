/*
 * Combo goal, paired with a ComboGoalRecord and with a ComboGoalController that counts only combos
 * higher than the recorded progress.
 */
using UnityEngine;

using CYVATRA.Game.DailyQuest.Controller;
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Game.DailyQuest.Goals
{
  [AddComponentMenu("Combo")]
  public sealed class ComboGoal : AbstractDailyQuestGoal
  {
    public override IDailyQuestGoalController CreateController(DailyQuestRecord questRecord, DailyQuestGoalRecord record)
    {
      // The as cast gives null if the record is not a ComboGoalRecord, so records for this goal
      // must come from CreateRecord.
      return new ComboGoalController(questRecord, this, record as ComboGoalRecord);
    }

    public override DailyQuestGoalRecord CreateRecord(DailyQuestRecord questRecord, int cycles = 0)
    {
      return new ComboGoalRecord(questRecord, this);
    }
  }
}
