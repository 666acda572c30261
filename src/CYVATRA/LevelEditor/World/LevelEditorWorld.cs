using CYVATRA.Level;
using elbeRo.Localization;
using System;
using UnityEngine;
using CYVATRA.World;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.LevelEditor.Level;

namespace CYVATRA.LevelEditor.World
{
    /// <summary>
    /// World entry for the level editor: opens the create menu when unlocked, otherwise shows the
    /// unlock hint.
    /// </summary>
    public class LevelEditorWorld : AbstractWorld
    {
        [SerializeField]
        LocalizationSelector unlockMessageLoca;
        [SerializeField]
        LocalizationSelector unlockWorldLoca;
        /// <summary>
        /// Which level has to be finished with at least 1 star in order to unlock the promo item?
        /// </summary>
        [SerializeField]
        RegularLevelData unlockRequirement;

        [SerializeField]
        private CustomLevelData customLevel;

        /// <summary>
        /// States whether or not the unlock requirement for this level editor promo item was fulfilled.
        /// Never use this property for a level, only for promo items.
        /// </summary>
        public override bool UnlockRequirementsFulfilled
        {
            get
            {
                // A missing requirement counts as never fulfilled, so the editor cannot unlock
                // without one assigned.
                return unlockRequirement != null && unlockRequirement.WonStars > 0;
            }
        }

        public CustomLevelData CustomLevel
        {
            get
            {
                return customLevel;
            }
        }

        public override string UnlockWorldLoca
        {
            get { return unlockWorldLoca.LocalizedString; }
        }

        /// <summary>
        /// Tries to activate this world. If unlocked, the world is set <see cref="IMenu.Active"/>,
        /// otherwise the override message is shown.
        /// </summary>
        /// <param name="onInteraction">Is triggered after the interaction either way, which means it doesn't mean that there was only an interaction if <c>true</c></param>
        public override void TryInteraction(Action<bool> onInteraction = null)
        {
            // IsUnlocked is read again below, so the callback gets the same state that chose the
            // branch.
            if (IsUnlocked)
            {
                elbeRo.Singleton.MonoBehaviourSingleton<elbeRo.UI.Window.MenuManager>.Instance.ActivateMenu("LevelEditorCreate");
            }
            else
            {
                ErrorMessageDialogue.Instance.Show(unlockMessageLoca.LocaID, "OK");
            }

            if (onInteraction != null)
            {
                // Receives the unlock state, not whether anything opened; it is called in both
                // branches.
                onInteraction(IsUnlocked);
            }
        }
    }
}
