using elbeRo.Pooling;

namespace CYVATRA.Game.Missions
{
    /// <summary>
    /// Pooled progress report for the current mission. QuestManager.ReportQuestProgress returns it
    /// to the pool, so it must not be kept afterwards.
    /// </summary>
    public class QuestProgress : IPoolObject
    {
        private int progress;

        public int Progress
        {
            get { return progress; }
        }

        public void OnReturnedToPool()
        {
            progress = 0;
        }

        public static QuestProgress Create(int progress)
        {
            var obj = ObjectPoolManager.CreateObject<QuestProgress>();
            obj.progress = progress;
            return obj;
        }
    }
}
