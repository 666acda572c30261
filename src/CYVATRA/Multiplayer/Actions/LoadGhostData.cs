/*
 * Picks the opponent ghost for the coming match and publishes it through the result parameter. The
 * opponent takes the side opposite the local player. With ghosts enabled, a stored ghost is kept
 * only if it already sits on that side; otherwise a random ghost for the level is loaded, with a
 * dummy as the fallback. With ghosts disabled, a dummy ghost is made every time.
 */
using elbeRo.Pooling;
using elbeRo.Serialization;
using elbeRo.StateMachine.Parameters;
using CYVATRA.Level;
using CYVATRA.Multiplayer;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.UI;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Score;
using CYVATRA.Show;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Load Ghost Data")]
    public class LoadGhostData : AbstractShowAction
    {
        [SerializeField]
        private InstanceParameter result;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            MultiplayerLevelData levelData = Runtime.LevelController.Level as MultiplayerLevelData;

            // Mirror the local side: Left gives Right, and any other side gives Left.
            Side side = MultiplayerUtilities.CurrentPlayerSide == Side.Left ? Side.Right : Side.Left;

            if (MultiplayerUtilities.GhostEnabled)
            {
                if (GhostManager.CurrentGhostData == null || GhostManager.CurrentGhostData.Side != side)
                {
                    GhostData ghostData = MultiplayerUtilities.GetRandomGhost(levelData);

                    if (ghostData == null)
                    {
                        Debug.LogError("No Ghost data found, using dummy!");
                        ghostData = GhostManager.CreateDummyGhost(side);
                    }

                    GhostManager.UpdateGhostData(ghostData);
                }
            }
            else
            {
                GhostData ghostData = GhostManager.CreateDummyGhost(side);
                GhostManager.UpdateGhostData(ghostData);
            }

            result.Value = GhostManager.CurrentGhostData;
        }

    }
}
