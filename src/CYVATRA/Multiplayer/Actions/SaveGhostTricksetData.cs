/*
 * Stamps the trickset recording held in its parameter with the local player's side and the
 * trickset it belongs to, then writes it to the ghost record path. The trickset is the first
 * trickset of a ghost-recording level, or otherwise the editor trickset parameter.
 */
using elbeRo.StateMachine.Parameters;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Show.Actions;
using CYVATRA.Show.Tricks;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Save Ghost Trickset Data")]
    public class SaveGhostTricksetData : AbstractShowAction
    {
        [SerializeField]
        private InstanceParameter tricksetRecording;

        [SerializeField]
        private ObjectParameter editorTrickset;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            GhostTricksetRecording recording = tricksetRecording.Value as GhostTricksetRecording;

            // Get trickset
            GhostRecordingLevelData ghostRecordingLevelData = Runtime.LevelController.Level as GhostRecordingLevelData;
            recording.Side = MultiplayerUtilities.CurrentPlayerSide;

            if (ghostRecordingLevelData != null)
            {
                // A ghost-recording level is recorded against its first trickset only.
                recording.Trickset = ghostRecordingLevelData.Tricksets[0];
            }
            else if (editorTrickset.Value != null)
            {
                recording.Trickset = editorTrickset.Value as AbstractTrickset;
            }
            else
            {
                Debug.LogError("I don't know for which trickset to save the recording");
            }

            // The path depends on whether the game runs in the editor; the file name joins
            // trickset name and side, e.g. Loop_Right.
            string url = MultiplayerUtilities.GetGhostRecordPath(Application.isEditor, recording.Trickset.name);

            MultiplayerUtilities.SaveGhostTricksetRecording(recording, recording.Trickset.name + "_" + recording.Side.ToString(), url);
        }
    }
}
