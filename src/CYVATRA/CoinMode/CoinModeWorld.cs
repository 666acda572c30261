/*
 * Holds the coin-mode levels and decides when coin mode may unlock, based on whether one chosen
 * regular level is unlocked. Interacting with the world hands off to CoinMode.TryStartCoinMode,
 * which runs the unlock, cooldown and ad checks.
 */
using System.Collections.Generic;
using elbeRo.Attributes;
using elbeRo.Localization;
using CYVATRA.Ads;
using CYVATRA.Level;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.UI.Dialogues;
using CYVATRA.World;
using UnityEngine;

using CYVATRA.GameLogic;

namespace CYVATRA.CoinMode
{
    public class CoinModeWorld : AbstractWorld
	{
		[SerializeField]
		private LocalizationSelector unlockWorldLoca;
        [SerializeField, ReorderableList(true, true, true, true)]
        private List<CoinModeLevelData> levelDataList;
        [SerializeField]
        private RegularLevelData unlockRequirement;


        public override bool UnlockRequirementsFulfilled
        {
            get
            {
                return this.unlockRequirement.IsUnlocked;
            }
        }

        public List<CoinModeLevelData> LevelDataList
        {
            get
            {
                return levelDataList;
            }
        }


        public override string UnlockWorldLoca
        {
            get
            {
                // Returns a localization ID, not translated text; CoinMode passes it to the error
                // dialogue shown while the world is locked.
                return unlockWorldLoca.LocaID;
            }
        }

        public override void TryInteraction(System.Action<bool> onInteraction = null)
        {
            CoinMode.TryStartCoinMode(onInteraction);
        }
	}
}
