/*
 * Completes the GhostData held in the ghostData parameter with the local player's current score
 * and name. When the settings ask for it, the data is saved under a name built from level, side
 * and username.
 */
using elbeRo.StateMachine.Parameters;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Save Ghost Data")]
    public class SaveGhostData : AbstractShowAction
    {
        [SerializeField]
        private InstanceParameter ghostData;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            GhostData data = ghostData.Value as GhostData;

            data.Score = LocalPlayer.CurrentPlayerData.ScoreData.CurrentScore;
            data.Username = MultiplayerManager.LocalPlayer.Name;

            if (Settings.SaveGhostRecordings)
            {
                // For example, level Park, side Left and username U give Park_Left_U.
                string filename = Runtime.LevelController.Level.name + "_" + data.Side.ToString() + "_" + data.Username;
                string url = string.Empty;
                MultiplayerUtilities.SaveNewGhostData(data, filename, url, false);
            }
        }
    }
}
