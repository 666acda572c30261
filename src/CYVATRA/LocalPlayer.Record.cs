using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using elbeRo.EventSystems;
using elbeRo.Platform;
using CYVATRA.Events.DailyQuest;
using CYVATRA.Game;
using CYVATRA.Game.DailyQuest;
using CYVATRA.Game.DailyQuest.Records;
using CYVATRA.GameLogic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CYVATRA
{
    /// <summary>
    /// The save record (the daily quests) and its quest steps. The record is stored as JSON in the
    /// player prefs under "PlayerRecord".
    /// </summary>
    public sealed partial class LocalPlayer
    {
        private const string RecordKey = "PlayerRecord";

        /// <summary>
        /// Records are rebuilt as by the data contract serializer they are written for: only their
        /// data members, without running a constructor; subclasses keep their type.
        /// </summary>
        private sealed class RecordContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// A data contract is written as its data members, even when it is also a collection.
            /// </summary>
            protected override JsonContract CreateContract(Type objectType)
            {
                if (Attribute.IsDefined(objectType, typeof(DataContractAttribute)) && !objectType.IsAbstract && !objectType.IsPrimitive && objectType != typeof(string))
                {
                    return CreateObjectContract(objectType);
                }
                return base.CreateContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (Attribute.IsDefined(objectType, typeof(DataContractAttribute)) && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        internal static readonly JsonSerializerSettings recordSettings = new JsonSerializerSettings
        {
            ContractResolver = new RecordContractResolver(),
            TypeNameHandling = TypeNameHandling.Auto
        };

        private PlayerRecord record;

        /// <summary>
        /// Loaded on first use.
        /// </summary>
        public PlayerRecord Record
        {
            get
            {
                if (record == null)
                {
                    Load();
                }
                return record;
            }
        }

        /// <summary>
        /// Reads the saved record, or starts a new one when there is none or it can't be read.
        /// </summary>
        public void Load()
        {
            // Daily quests followed in the record read before (the main menu reads it again each time
            // it wakes) are followed in the new one.
            bool questsFollowed = record != null && record.ActiveQuests.FindFirst(q => q.Controller != null) != null;
            string json = PlayerPrefsManager.GetString(RecordKey, null);
            PlayerRecord loaded = null;
            // Whatever asks for the record while it is read gets an empty one.
            record = new PlayerRecord();
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    loaded = JsonConvert.DeserializeObject<PlayerRecord>(json, recordSettings);
                }
                catch (JsonException e)
                {
                    UnityEngine.Debug.LogWarning("LocalPlayer: can't read the saved record: " + e.Message);
                }
            }
            record = loaded ?? record;
            if (questsFollowed)
            {
                DailyQuestManager.Shutdown();
                DailyQuestManager.Initialize();
            }
        }

        public void Save()
        {
            PlayerPrefsManager.SetString(RecordKey, JsonConvert.SerializeObject(Record, recordSettings));
            PlayerPrefsManager.Save();
        }

        #region Daily Quests
        /// <summary>
        /// Adds the quest when its chain has no active quest, and starts following its progress.
        /// </summary>
        public bool AcceptQuest(DailyQuestRecord quest)
        {
            if (!Record.AddQuest(quest))
            {
                return false;
            }
            DailyQuestManager.AddQuest(quest);
            Save();
            EventSystem.Instance.SendEvent<DailyQuestStartedEvent>(e => e.Quest = quest);
            return true;
        }

        /// <summary>
        /// Collects the reward of a succeeded quest and waits for the cooldown before the next
        /// quest of its chain (FinishQuest when it has run out).
        /// </summary>
        public void StartQuestCooldown(DailyQuestRecord quest)
        {
            CollectReward(quest);
            quest.CooldownEndTimestamp = DateTime.Now + GameSettings.QuestCooldown;
            Save();
        }

        /// <summary>
        /// Ends the quest (collecting its reward first when asked) and accepts the next valid quest
        /// of its chain.
        /// </summary>
        public void FinishQuest(DailyQuestRecord quest, bool collectReward)
        {
            if (collectReward)
            {
                CollectReward(quest);
            }
            if (quest.Controller)
            {
                DailyQuestManager.RemoveQuest(quest.Controller);
            }
            Record.ActiveQuests.Remove(quest);
            EventSystem.Instance.SendEvent<DailyQuestFinishedEvent>(e => e.Quest = quest);

            DailyQuestSettings next = DailyQuestDatabase.GetNextQuest(quest.DailyQuestSettings);
            if (!next || !AcceptQuest(new DailyQuestRecord(next, Record.ActiveQuests.GetQuestCycles(next))))
            {
                Save();
            }
        }

        private static void CollectReward(DailyQuestRecord quest)
        {
            if (!quest.IsRewardCollected && quest.DailyQuestSettings.RewardItem)
            {
                quest.DailyQuestSettings.RewardItem.UnlockPrizeItem(quest.DailyQuestSettings.PrizeAmount);
            }
            quest.IsRewardCollected = true;
        }
        #endregion
    }
}
