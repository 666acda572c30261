/*
 * Tutorial action that scrolls a grid to bring a given item into view. When told to wait, it
 * finishes only when the scroll callback fires. Any missing grid, item or required component is
 * logged as an error, and the action finishes at once, so a waiting state machine does not stall.
 */
using elbeRo.StateMachine.Parameters;
using CYVATRA.Legacy;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using Shared.Actions;

    [AddComponentMenu("CYVATRA/Tutorial/Scroll to Grid Item")]
    public class ScrollToGridItem : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private GameObjectParameter grid;
        [SerializeField]
        private GameObjectParameter item;
        [SerializeField]
        private bool waitForFinish;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // Without waiting, the action is finished before the scroll completes.
            this.IsFinished = !this.waitForFinish;

            if (this.grid.Value && this.item.Value)
            {
                var scrollView = this.grid.Value.GetComponent<UIGridExtended>();
                var gridItem = this.item.Value.GetComponent<UIGridItem>();

                if (scrollView && gridItem)
                {
                    // The callback ignores its argument and only marks the action finished.
                    scrollView.ScrollTo(gridItem, i => this.IsFinished = true);
                }
                else
                {
                    Debug.LogError("No scroll target / grid found!");
                    // Finishing here keeps a waiting state from hanging when the components are
                    // missing.
                    this.IsFinished = true;
                }
            }
            else
            {
                Debug.LogError("No scroll target / grid found!");
                // Either parameter being empty lands here and also ends the action immediately.
                this.IsFinished = true;
            }
        }
    }
}
