/*
 * Tutorial condition that passes when a costume's unlocked flag equals the configured bool. It is
 * always false when no costume asset is assigned, whichever value equals holds.
 */
using CYVATRA.Game.Costumes;
using UnityEngine;

namespace CYVATRA.Tutorial.Conditions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Owns Costume")]
    public class OwnsCostume : AbstractTutorialCondition
    {
        [SerializeField]
        private CostumeItem costumeAsset;
        [SerializeField]
        private BoolParameter equals;
        
        public override bool Validate()
        {
            return this.costumeAsset && this.costumeAsset.IsUnlocked == this.equals.Value;
        }
    }
}
