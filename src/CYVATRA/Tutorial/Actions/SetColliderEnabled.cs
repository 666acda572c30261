/*
 * Tutorial action that turns the colliders on the target object on or off, using the bool
 * parameter, when its state is entered. This is used to control what the player can touch.
 */
using elbeRo.Extensions;
using CYVATRA.Shared.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Set Collider Enabled")]
    public class SetColliderEnabled : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private GameObjectParameter target;
        [SerializeField]
        private BoolParameter enable;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            
            // An empty target parameter is skipped silently, leaving the colliders as they were.
            if (this.target.Value)
            {
                this.target.Value.EnableColliders(this.enable.Value);
            }
        }
    }
}
