/*
 * Decides whether a reported DailyQuestProgress applies to one quest goal. Each controller holds
 * the quest record, the goal asset and the goal's progress record. The base check matches the
 * progress's goal type against the goal's runtime type, and each subclass adds one condition:
 * combo progress must beat the stored value, while costume, level and player progress must carry
 * the goal's trigger. DailyQuestController calls CheckProgressEvent and, when it returns true,
 * writes the progress into Record.
 */
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Game.DailyQuest.Records;

namespace CYVATRA.Game.DailyQuest.Controller
{
    public abstract class AbstractDailyQuestGoalController<TGoalRecord,TGoal> : IDailyQuestGoalController 
        where TGoalRecord : DailyQuestGoalRecord
        where TGoal : AbstractDailyQuestGoal
    {
        protected DailyQuestRecord questRecord;
        protected TGoalRecord questGoalRecord;
        protected TGoal questGoal;

        public AbstractDailyQuestGoalController(DailyQuestRecord questRecord,TGoal questGoal, TGoalRecord questGoalRecord)
        {
            this.questRecord = questRecord;
            this.questGoalRecord = questGoalRecord;
            this.questGoal = questGoal;
        }
        
        /// <summary>
        /// Exposes the goal record as its base type, so DailyQuestController can report progress
        /// and test completion without knowing TGoalRecord.
        /// </summary>
        public DailyQuestGoalRecord Record
        {
            get { return questGoalRecord; }
        }

        /// <summary>
        /// True when the goal's runtime type is the reported type or derives from it. Progress made
        /// with Create&lt;LevelGoal&gt; reaches only LevelGoal controllers, while
        /// Create&lt;AbstractDailyQuestGoal&gt; would pass this check for every goal.
        /// </summary>
        public virtual bool CheckProgressEvent(DailyQuestProgress progress)
        {
            return progress.GoalType.IsAssignableFrom(questGoal.GetType());
        }
    }

    public class ComboGoalController : AbstractDailyQuestGoalController<ComboGoalRecord, ComboGoal>
    {
        public ComboGoalController(DailyQuestRecord questRecord, ComboGoal questGoal, ComboGoalRecord questGoalRecord) : base(questRecord, questGoal,questGoalRecord)
        {
        }

        public override bool CheckProgressEvent(DailyQuestProgress progress)
        {
            bool baseResult = base.CheckProgressEvent(progress);

            if (baseResult)
            {
                // A combo counts only if it exceeds 1 and beats the recorded progress: with 3
                // recorded, a combo of 4 passes and a combo of 3 fails.
                baseResult &= progress.Progress > 1 && questGoalRecord.Progress < progress.Progress;
            }

            return baseResult;
        }
    }

    public class CostumeGoalController : AbstractDailyQuestGoalController<DailyQuestGoalRecord, CostumeGoal>
    {
        public CostumeGoalController(DailyQuestRecord questRecord, CostumeGoal questGoal, DailyQuestGoalRecord questGoalRecord) : base(questRecord, questGoal,questGoalRecord)
        {
        }

        public override bool CheckProgressEvent(DailyQuestProgress progress)
        {
            bool baseResult = base.CheckProgressEvent(progress);

            if(baseResult)
            {
                CostumeGoal.TriggerType trigger;
                // If the progress has no trigger parameter, trigger keeps its default, the first
                // member GetOutfit, so such progress matches GetOutfit goals.
                progress.TryGetValue("trigger", out trigger);
                baseResult &= trigger == questGoal.Trigger;
            }

            return baseResult;
        }
    }

    public class LevelGoalController : AbstractDailyQuestGoalController<DailyQuestGoalRecord, LevelGoal>
    {
        public LevelGoalController(DailyQuestRecord questRecord, LevelGoal questGoal, DailyQuestGoalRecord questGoalRecord) : base(questRecord, questGoal, questGoalRecord)
        {
        }

        public override bool CheckProgressEvent(DailyQuestProgress progress)
        {
            bool baseResult = base.CheckProgressEvent(progress);

            if (baseResult)
            {
                LevelGoal.TriggerType trigger;
                // Without a trigger parameter this compares PlayAnyLevel, the enum's first member
                // and default, against the goal's trigger.
                progress.TryGetValue("trigger", out trigger);
                baseResult &= trigger == questGoal.Trigger;
            }

            return baseResult;
        }
    }

    public class PlayerGoalController : AbstractDailyQuestGoalController<DailyQuestGoalRecord, PlayerGoal>
    {
        public PlayerGoalController(DailyQuestRecord questRecord, PlayerGoal questGoal, DailyQuestGoalRecord questGoalRecord) : base(questRecord, questGoal, questGoalRecord)
        {
        }

        public override bool CheckProgressEvent(DailyQuestProgress progress)
        {
            bool baseResult = base.CheckProgressEvent(progress);

            if (baseResult)
            {
                PlayerGoal.TriggerType trigger;
                // Progress without a trigger parameter is treated as AddCoins, the first member
                // and default of the enum.
                progress.TryGetValue("trigger", out trigger);
                baseResult &= trigger == questGoal.Trigger;
            }

            return baseResult;
        }
    }
}
