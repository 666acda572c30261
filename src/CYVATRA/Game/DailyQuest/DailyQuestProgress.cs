/*
 * Pooled event object carrying a goal type, a progress amount and named parameters such as a
 * trigger. Create takes an instance from ObjectPoolManager and fills it.
 * DailyQuestManager.ReportQuestProgress returns it to the pool, where OnReturnedToPool clears it.
 */
using elbeRo.Pooling;

using CYVATRA.Game.DailyQuest.Goals;

using System;
using System.Collections.Generic;

namespace CYVATRA.Game.DailyQuest
{
    public class DailyQuestProgress : IPoolObject
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        private Type goalType;

        private int progress;

        public Type GoalType
        {
            get { return goalType; }
        }

        public int Progress
        {
            get { return progress; }
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default(T);

            object obj;
            if (parameters.TryGetValue(key, out obj))
            {
                // A missing key gives default(T) and false; a value stored as another type makes
                // this cast throw InvalidCastException.
                value = (T)obj;
                return true;
            }

            return false;
        }

        public DailyQuestProgress AddParameter(string key, object value)
        {
            // Dictionary.Add throws on a duplicate key, so each parameter can be added once per
            // use. Returning this lets calls be chained after Create.
            parameters.Add(key, value);
            return this;
        }

        #region IPoolObject
        public void OnReturnedToPool()
        {
            goalType = null;
            parameters.Clear();
            progress = 0;
        }
        #endregion

        public static DailyQuestProgress Create<T>(int progress) where T : AbstractDailyQuestGoal
        {
            var obj = ObjectPoolManager.CreateObject<DailyQuestProgress>();
            obj.goalType = typeof(T);
            // Parameters are cleared here as well as on return, so a fresh object starts empty.
            obj.parameters.Clear();
            obj.progress = progress;

            return obj;
        }
    }
}
