/*
 * Starts replay of one trickset recording from the GhostData parameter on the ghost's controls.
 * Nothing is replayed when ghosts are disabled, and a missing ghost, missing data or out-of-range
 * trickset index only logs an error.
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
using CYVATRA.Show.Tricks;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Start Ghost")]
    public class StartGhost : AbstractShowAction
    {
        [SerializeField]
        private IntParameter tricksetIndex;

        [SerializeField]
        private InstanceParameter ghostData;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            GhostData data = ghostData.Value as GhostData;

            // tricksetIndex is compared as an int against the slot count: index 2 with three slots
            // passes, and 3 fails.
            if (Ghost.Instance != null && data != null && tricksetIndex < data.TricksetData.Count)
            {
                if (MultiplayerUtilities.GhostEnabled)
                {
                    int index = tricksetIndex;

                    // With random trickset order, the level controller supplies the index instead
                    // of the tricksetIndex parameter.
                    if (Settings.RandomTricksetOrder)
                    {
                        index = (Runtime.LevelController as MultiplayerLevelController).GetOrderedIndex();
                    }

                    GhostTricksetRecording ghostRecording = (ghostData.Value as GhostData).TricksetData[index];
                    Ghost.Instance.Controls.StartGhost(ghostRecording);
                }
            }
            else
            {
                Debug.LogError("No ghost / trickset data for ghost found!");
            }
        }
    }
}
