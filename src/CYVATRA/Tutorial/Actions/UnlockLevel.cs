/*
 * Tutorial action that unlocks a configured level when its state is entered. Depending on the
 * pending parameter, the unlock is queued through LevelManager.PendUnlockLevel with the updateGrid
 * flag, or applied at once through UnlockLevel. A missing level asset does nothing.
 */
using CYVATRA.Level;
using CYVATRA.Shared.Actions;
using UnityEngine;

namespace CYVATRA.Tutorial.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Tutorial/Unlock Level")]
    public class UnlockLevel : AbstractBlockingAction, ITutorialStateMachineAction
    {
        [SerializeField]
        private AbstractLevelData level;
        [SerializeField]
        private BoolParameter pending;
        [SerializeField]
        private BoolParameter updateGrid;
        
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (this.level)
            {
                if (this.pending.Value)
                {
                    // updateGrid is used only on the pending path.
                    LevelManager.PendUnlockLevel(this.level, this.updateGrid.Value);
                }
                else
                {
                    // The immediate path ignores updateGrid and always passes true.
                    LevelManager.UnlockLevel(this.level, true);
                }
            }
        }
    }
}
