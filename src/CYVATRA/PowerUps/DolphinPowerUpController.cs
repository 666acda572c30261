/*
 * Rebuilds the dolphin's power-up effects: it returns earlier effects to the pool, then asks each
 * power-up the manager marks active to attach its effect. The effects match the active set only as
 * it was at the last call.
 */
using System.Collections.Generic;
using elbeRo.General;
using elbeRo.Pooling;
using CYVATRA.PowerUp;

namespace CYVATRA.PowerUps
{
    /// <summary>
    /// On the dolphin: shows the effects of the power-ups active for this show.
    /// </summary>
    public class DolphinPowerUpController : CachedMonoBehaviour
    {
        /// <summary>
        /// Holds only objects added by AttachToTarget, so the next update can return them.
        /// </summary>
        private List<UnityEngine.GameObject> attached = new List<UnityEngine.GameObject>();

        public void UpdatePowerUps()
        {
            foreach (UnityEngine.GameObject go in attached)
            {
                // Skips entries that were already destroyed.
                if (go)
                    GameObjectPool.ReturnToPool(go);
            }
            attached.Clear();

            PowerUpManager manager = PowerUpManager.Instance;
            // With no manager, the old effects are still cleared.
            if (!manager)
                return;
            foreach (PowerUpBase powerUp in manager.PowerUpItems)
            {
                if (manager.IsPowerUpActive(powerUp.Id))
                    powerUp.AttachToTarget(cachedGameObject, ref attached);
            }
        }
    }
}
