/*
 * Stops the ghost recorder on state entry and stores what it returns in the recording parameter,
 * so later steps can read it through that parameter.
 */
using elbeRo.Pooling;
using elbeRo.Serialization;
using elbeRo.Singleton;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Score;
using CYVATRA.Show.Actions;
using CYVATRA.UI;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Stop recording")]
    public class StopRecording : AbstractShowAction
    {
        [SerializeField]
        private InstanceParameter recording;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            recording.Value = GhostRecorder.Instance.StopRecording();
        }
    }
}
