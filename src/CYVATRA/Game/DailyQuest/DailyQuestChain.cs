/*
 * Serialized, ordered list of quest settings that forms one quest chain, with a flag for whether
 * the chain wraps around. GetNextQuest walks forward from a given quest and returns the first
 * entry that is present and passes GetIsValid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using elbeRo;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Attributes;
using elbeRo.Database;

namespace CYVATRA.Game.DailyQuest
{
    public sealed class DailyQuestChain : ScriptableObject, IIdAsset
    {
        [SerializeField]
        [Guid]
        [VerifyNotNullOrEmpty]
        private string id;

        [SerializeField]
        [HideInInspector]
        private DailyQuestDatabase parent;

        [SerializeField]
        [HideInInspector]
        [VerifyContiguous]
        private List<DailyQuestSettings> quests = new List<DailyQuestSettings>();

        [SerializeField]
        private bool cycle = true;

        public DailyQuestSettings this[int index]
        {
          get { return quests[index]; }
        }

        public int Count
        {
          get { return quests.Count; }
        }

        public string Id
        {
          get { return id; }
        }

        private void OnEnable()
        {
          // The asset is locked against inspector editing, and quests is recreated if
          // serialization left it null.
          hideFlags = HideFlags.NotEditable;

          if (quests == null)
          {
            quests = new List<DailyQuestSettings>();
          }
        }

        public DailyQuestSettings GetNextQuest(DailyQuestSettings quest)
        {
          int index = quests.IndexOf(quest);

          if (index != -1)
          {
            int start = index;

            do
            {
              // With cycle on, the walk wraps: for 4 quests starting at index 2 it checks 3, 0, 1
              // and finally 2, so the current quest comes last if it is still valid. With cycle
              // off it checks only 3 and stops once the index reaches the count.
              index = cycle ?
                (index + 1) % quests.Count :
                (index + 1);

              if (index < quests.Count)
              {
                var q = quests[index];

                if (q && q.GetIsValid())
                {
                  return q;
                }
              }
            }
            while (index < quests.Count && index != start);
          }

          // Also reached when the quest is not in this chain or no later entry is valid.
          return null;
        }
    }
}
