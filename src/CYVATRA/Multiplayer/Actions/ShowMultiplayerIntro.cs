/*
 * Opens the multiplayer intro dialog on state entry and keeps the step unfinished until the dialog
 * invokes its completion callback.
 */
using elbeRo.Singleton;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Show Multiplayer Intro")]
    public class ShowMultiplayerIntro : AbstractShowAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            IsFinished = false;

            MultiplayerIntroDialog.Instance.Show(() => { IsFinished = true; });
        }
    }
}
