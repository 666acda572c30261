/*
 * Tutorial action that either shows the trainer overlay with a localized message and an optional
 * image, or hides the overlay. The show flag picks the branch. A non-negative delay schedules an
 * automatic hide through a coroutine. In the hide branch, the action finishes only when the
 * overlay's hide callback runs.
 */
using elbeRo.Attributes;
using elbeRo.Extensions;
using elbeRo.General;
using CYVATRA.UI.Dialogues;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Shared.Actions
{
    using elbeRo.StateMachine.Parameters;

    [AddComponentMenu("CYVATRA/Shared/Show Trainer Message")]
    public class ShowTrainerMessage : AbstractBlockingAction, ISharedAction
    {
        [SerializeField]
        private bool show = true;
        [SerializeField]
        [LocalizedString]
        [HideIf("show", false)]
        private string messageLoca;
        [SerializeField]
        [HideIf("show", false)]
        private float autoHideDelay = -1;
        [SerializeField]
        private bool waitForFinish;
        [SerializeField]
        private Texture image;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            // This default is overwritten in both branches below.
            this.IsFinished = !this.waitForFinish;

            if (this.show)
            {
                UITrainerOverlay.Instance.Show(this.messageLoca, image: this.image);
                // In the show branch the action is marked finished right after Show is called,
                // whatever waitForFinish holds.
                this.IsFinished = true;

                // The default of -1 skips the auto-hide, while 0 still hides through the coroutine
                // after a zero-second wait.
                if (this.autoHideDelay >= 0)
                {
                    Coroutine.WaitForSeconds(this.autoHideDelay, () => UITrainerOverlay.Instance.Hide());
                }
            }
            else
            {
                // Finishing is left to the callback that Hide is given.
                UITrainerOverlay.Instance.Hide(() => this.IsFinished = true);
            }
        }
    }
}
