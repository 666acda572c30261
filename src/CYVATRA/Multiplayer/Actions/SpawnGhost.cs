/*
 * Places the ghost at the show's spawn point for the configured side, initialises it with the
 * current ghost data and registers it as the agent of the ghost player data. Without a spawn point
 * the ghost keeps its position.
 */
using elbeRo.Singleton;
using CYVATRA.Game;
using CYVATRA.Multiplayer;
using CYVATRA.Show;
using CYVATRA.Show.Actions;
using UnityEngine;

namespace CYVATRA.Multiplayer.Actions
{
    [AddComponentMenu("CYVATRA/Multiplayer/Spawn Ghost")]
    public class SpawnGhost : AbstractShowAction
    {
        [SerializeField]
        private Side side;

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            Transform spawnpoint = ShowData.Instance.GetSpawnpoint(side);

            if (spawnpoint)
            {
                Ghost.Instance.cachedTransform.position = spawnpoint.position;
            }

            Ghost.Instance.Initialize(GhostManager.CurrentGhostData);

            GhostManager.CurrentGhostPlayerData.Agent = Ghost.Instance;
        }
    }
}
