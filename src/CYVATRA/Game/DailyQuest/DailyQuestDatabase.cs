/*
 * Static lookup into the runtime quest database, which groups quest settings into ordered chains.
 * Each method fetches the database through RuntimeDatabaseManager, casts it to this type and then
 * indexes questChains.
 */
using System;

using UnityEngine;

using elbeRo;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Database;
using elbeRo.Localization;

namespace CYVATRA.Game.DailyQuest
{
    public sealed class DailyQuestDatabase : AbstractGenericObjectDatabase<DailyQuestSettings>
    {
        [SerializeField]
        [HideInInspector]
        [VerifyContiguous]
        private DailyQuestChain[] questChains;

        public static DailyQuestSettings GetQuestAt(int chain, int index)
        {
            AbstractGenericObjectDatabase<DailyQuestSettings> db;
            RuntimeDatabaseManager.TryGetDatabase(out db);
            var database = (DailyQuestDatabase)db;

            // An out-of-range chain or index gives null. GetQuestAt(1, 0) returns the first quest
            // of the second chain, and GetQuestAt(9, 0) returns null when there are fewer than ten
            // chains.
            if (chain >= 0 && chain < database.questChains.Length && index >= 0 && index < database.questChains[chain].Count)
            {
                return database.questChains[chain][index];
            }

            return null;
        }

        public static int GetNumberOfQuestChains()
        {
            AbstractGenericObjectDatabase<DailyQuestSettings> db;
            RuntimeDatabaseManager.TryGetDatabase(out db);
            var database = (DailyQuestDatabase)db;

            // StartAllQuestChains starts one chain for each index below this count.
            return database.questChains.Length;
        }

        public static DailyQuestSettings GetNextQuest(DailyQuestSettings quest)
        {
            AbstractGenericObjectDatabase<DailyQuestSettings> db;
            RuntimeDatabaseManager.TryGetDatabase(out db);
            var database = (DailyQuestDatabase)db;

            // The quest's Chain value is used as the array index, so it has to equal the position
            // of its chain in questChains; a value outside the array gives null.
            if (quest.Chain >= 0 && quest.Chain < database.questChains.Length)
            {
                var chain = database.questChains[quest.Chain];

                return chain.GetNextQuest(quest);
            }

            return null;
        }
    }
}
