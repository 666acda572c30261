/*
 * Tutorial condition that passes when a level's unlocked flag equals the configured bool. With no
 * level assigned it is always false, even when checking for "locked".
 */
using CYVATRA.Level;
using UnityEngine;

namespace CYVATRA.Tutorial.Conditions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Is Level Unlocked")]
    public class IsLevelUnlocked : AbstractTutorialCondition
    {
        [SerializeField]
        private AbstractLevelData level;
        [SerializeField]
        private BoolParameter equals;
        
        public override bool Validate()
        {
            // The level null check comes before the comparison, so a missing asset never counts as
            // a match.
            return this.level && this.level.IsUnlocked == this.equals.Value;
        }
    }
}
