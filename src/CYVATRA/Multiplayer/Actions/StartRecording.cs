/*
 * Starts the ghost recorder when the state is entered, passing it the record interval from the
 * settings; the StopRecording step later takes the recording back.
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
    [AddComponentMenu("CYVATRA/Multiplayer/Start recording")]
    public class StartRecording : AbstractShowAction
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            GhostRecorder.Instance.StartRecording(Settings.RecordInterval);
        }
    }
}
