using UnityEngine;

namespace CYVATRA.PowerUp
{
    /// <summary>
    /// Glide power-up: while active, the parachute opens when the dolphin falls after a jump and
    /// caps the falling speed until it is stowed at the water.
    /// </summary>
    public class Parachute : PowerUpItem
    {
        [SerializeField]
        private float maxFallSpeed = 3f;

        public bool Deployed { get; private set; }

        public void HandleParachute(Rigidbody body)
        {
            if (!body || !PowerUpManager.Instance || !PowerUpManager.Instance.IsPowerUpActive(Id))
                return;

            Vector3 velocity = body.velocity;
            if (velocity.y < 0f)
            {
                Deployed = true;
                body.velocity = new Vector3(velocity.x, Mathf.Max(velocity.y, -maxFallSpeed), velocity.z);
            }
        }

        public void Stow()
        {
            Deployed = false;
        }
    }
}
