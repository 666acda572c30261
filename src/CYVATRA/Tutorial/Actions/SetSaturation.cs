/*
 * Tutorial action that applies a saturation value to the target object on state enter. The value
 * is limited to 0–1 in the inspector, and an empty target is skipped.
 */
using CYVATRA.Shared.Actions;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Set Saturation")]
    public class SetSaturation : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private GameObjectParameter target;
        [SerializeField, Range(0f, 1f)]
        private float saturation;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.target.Value)
            {
                this.target.Value.SetSaturation(this.saturation);
            }
        }
    }
}
