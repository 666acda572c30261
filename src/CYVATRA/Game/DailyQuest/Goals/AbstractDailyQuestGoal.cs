/*
 * Base asset for quest goals. Each concrete goal supplies a factory for its progress record and
 * one for the controller that filters progress for it. DailyQuestController calls CreateController
 * with the record from CreateOrLoadGoalRecord. GetIsValid lets a goal veto its quest through
 * DailyQuestSettings.GetIsValid.
 */
using UnityEngine;

using elbeRo.Attributes;
using elbeRo.Database;

using CYVATRA.Game.DailyQuest.Controller;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.Shop.Packages.Unlockables;

namespace CYVATRA.Game.DailyQuest.Goals
{
  [elbeRo.Attributes.DisallowMultipleComponent(typeof(AbstractDailyQuestGoal))]
  public abstract class AbstractDailyQuestGoal : IdAsset
  {
    [SerializeField]
    private int value = 1;
    [SerializeField]
    [HideInInspector]
    private DailyQuestSettings quest;

    public int Value
    {
      get
      {
        return value;
      }
    }

    public DailyQuestSettings Quest
    {
      get
      {
        return quest;
      }
    }

    protected virtual void OnEnable()
    {
      // Locks the asset against inspector editing; overrides must call base to keep this.
      hideFlags = HideFlags.NotEditable;
    }
    
    public virtual bool GetIsValid()
    {
      // The default accepts every goal.
      return true;
    }

    public abstract IDailyQuestGoalController CreateController(DailyQuestRecord questRecord, DailyQuestGoalRecord record);

    public abstract DailyQuestGoalRecord CreateRecord(DailyQuestRecord questRecord, int cycles = 0);
  }
}
