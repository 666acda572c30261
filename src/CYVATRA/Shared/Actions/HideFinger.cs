/*
 * Hides the shared tutorial finger when its state is entered, and can stay unfinished until the
 * hide completes.
 */
using UnityEngine;
using elbeRo.StateMachine;
using CYVATRA.Tutorial.UI;
using elbeRo.StateMachine.Parameters;

namespace CYVATRA.Shared.Actions
{
    [AddComponentMenu("CYVATRA/Shared/Hide Finger")]
    public sealed class HideFinger : AbstractBlockingAction, ISharedAction
    {
        [SerializeField]
        private bool waitForFinish;
        #region Public

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // When waitForFinish is false the action counts as finished at once; otherwise only
            // the Hide callback finishes it.
            IsFinished = !waitForFinish;

            UITutorialFinger.Instance.Hide(() => {
                IsFinished = true;
            });
        }

        #endregion
    }
}
