/*
 * Asset describing one daily quest: its description, image, goal, reward item and amount, chain
 * index, repeat settings and a list of quests that block it. DailyQuestChain calls GetIsValid to
 * skip quests that may not start, and the database uses Chain to find the quest's chain. OnEnable
 * makes sure tokens is not null after loading.
 */
using System.Collections.Generic;
using CYVATRA.Game.DailyQuest.Goals;
using CYVATRA.Game.DailyQuest.Tokens;
using CYVATRA.Shop.Packages.Unlockables;

using UnityEngine;

using elbeRo;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Attributes;
using elbeRo.Database;
using elbeRo.Legacy.NGUIExtensions.Base;
using elbeRo.Localization;

namespace CYVATRA.Game.DailyQuest
{
    public sealed class DailyQuestSettings : IdAsset
    {
        [SerializeField]
        [VerifyLocalizationAvailable]
        [LocalizedString]
        [HideInInspector]
        private string questDescription;

        [SerializeField]
        [HideInInspector]
        private SerializedSprite image;

        [SerializeField]
        [HideInInspector]
        [VerifyNotNull]
        [VerifyContiguous]
        private AbstractDailyQuestGoal goal;

        [SerializeField]
        [VerifyNotNull]
        [VerifyContiguous]
        private AbstractPrizeItem rewardItem;
        
        [SerializeField]
        [HideInInspector]
        private List<AbstractToken> tokens;

        /// <summary>
        /// Offered as 0 to 3 in the editor; DailyQuestDatabase uses it as the position in its
        /// questChains array.
        /// </summary>
        [SerializeField]
        [IntPopup(0,1,2,3)]
        [HideInInspector]
        private int chain;

        /// <summary>
        /// When false, the quest becomes invalid once the player's active quests record any cycle
        /// of it.
        /// </summary>
        [SerializeField]
        private bool repeat;

        [SerializeField]
        [HideIf("repeat", false)]
        private float multiplier = 1f;

        [SerializeField]
        private int prizeAmount = 1;

        [SerializeField, Tooltip("This quest will be skipped, if any of the quests in the list are active and not succeeded")]
        private List<DailyQuestSettings> ignoreList;

        public string Description
        {
            get { return questDescription; }
        }

        public SerializedSprite Image
        {
            get { return image; }
        }

        public AbstractDailyQuestGoal Goal
        {
            get { return goal; }
        }

        public AbstractPrizeItem RewardItem
        {
            get { return rewardItem; }
        }

        public int PrizeAmount
        {
            get { return prizeAmount; }
        }

        public bool HasRewardItem
        {
            get { return rewardItem != null; }
        }

        public int Chain
        {
            get { return chain; }
        }

        public bool Repeat
        {
            get { return repeat; }
        }

        public float Multiplier
        {
            get {  return multiplier; }
        }

        public List<AbstractToken> Tokens
        {
            get { return tokens; }
        }

        public List<DailyQuestSettings> IgnoreQuestList
        {
            get { return ignoreList; }
        }

        private void OnEnable()
        {
            // Assets saved without tokens get an empty list, so Tokens does not return null once
            // the asset is enabled.
            if (tokens == null)
                tokens = new List<AbstractToken>();
        }

        /// <summary>
        /// A quest is valid only if its goal is present and valid, a non-repeating quest has never
        /// cycled, and no quest in its ignore list is active with an uncollected reward.
        /// </summary>
        public bool GetIsValid()
        {
            if (goal == null || !goal.GetIsValid())
                return false;

            if (!Repeat)
            {
                // For a non-repeating quest, one recorded cycle is enough to reject it:
                // GetQuestCycles returning 1 makes it invalid.
                if (LocalPlayer.Instance.Record.ActiveQuests.GetQuestCycles(this) > 0)
                    return false;
            }

            bool isValid = true;
            // The walk does not stop early. Any active quest with an uncollected reward that
            // appears in ignoreList sets isValid to false, and nothing sets it back.
            LocalPlayer.Instance.Record.ActiveQuests.ForEach(q =>
            {
                // A null ignoreList on this quest would throw here.
                if (!q.IsRewardCollected && ignoreList.Contains(q.DailyQuestSettings))
                    isValid = false;
            });

            return isValid;
        }
    }
}
