/*
 * Tutorial action that enables or disables the UIDragScrollView on an item according to a bool
 * parameter. This controls whether dragging that item scrolls its view during a tutorial step.
 */
using CYVATRA.Shared.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Set Item Draggable")]
    public class SetItemDraggable : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private GameObjectParameter item;
        [SerializeField]
        private BoolParameter enable;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.item.Value)
            {
                var dragScrollView = this.item.Value.GetComponent<UIDragScrollView>();

                // Items without a UIDragScrollView are left untouched, and no error is raised.
                if (dragScrollView)
                {
                    dragScrollView.enabled = this.enable.Value;
                }
            }
        }
    }
}
