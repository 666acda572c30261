using System.Collections.Generic;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.PowerUp
{
    /// <summary>
    /// The power-ups (its child components) and which are active. An enabled power-up lasts until
    /// disabled; one enabled temporarily (tried out, bought for one show) ends with the show.
    /// </summary>
    public class PowerUpManager : MonoBehaviourSingleton<PowerUpManager>
    {
        /// <summary>
        /// Levels with a lower id get no power-up offer.
        /// </summary>
        [SerializeField]
        private int freePromotion = 3;

        private readonly HashSet<PowerUpType> active = new HashSet<PowerUpType>();
        private readonly HashSet<PowerUpType> temporary = new HashSet<PowerUpType>();

        public int FreePromotion { get { return freePromotion; } }

        public List<PowerUpBase> PowerUpItems { get { return new List<PowerUpBase>(GetComponentsInChildren<PowerUpBase>(true)); } }

        public PowerUpBase GetPowerUp(PowerUpType id)
        {
            return PowerUpItems.Find(p => p.Id == id);
        }

        public PowerUpBase GetPowerUp(PowerUp id)
        {
            return GetPowerUp((PowerUpType)(int)id);
        }

        public bool IsPowerUpActive(PowerUpType id)
        {
            return active.Contains(id);
        }

        public bool IsPowerUpActive(PowerUp id)
        {
            return IsPowerUpActive((PowerUpType)(int)id);
        }

        /// <summary>
        /// The deal item enables both power-ups.
        /// </summary>
        public void EnablePowerUp(PowerUpType id, bool temporarily)
        {
            if (id == PowerUpType.DealDoubleJumpAndParachute)
            {
                EnablePowerUp(PowerUpType.DoubleJump, temporarily);
                EnablePowerUp(PowerUpType.Parachute, temporarily);
                return;
            }
            active.Add(id);
            if (temporarily)
                temporary.Add(id);
            else
                temporary.Remove(id);
        }

        public void DisableAllTemporarilyActivePowerUps()
        {
            active.ExceptWith(temporary);
            temporary.Clear();
        }
    }
}
