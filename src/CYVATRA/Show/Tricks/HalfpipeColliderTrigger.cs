/*
 * Keeps the dolphin sliding along a halfpipe. While an object with the target tag both touches
 * this collider and is inside its trigger, each unpaused frame sets the dolphin's horizontal speed
 * to the configured value in its current x direction. Entering the trigger turns player input off.
 * Leaving the trigger, or destroying this component, turns input back on.
 */
namespace CYVATRA.Show.Tricks
{
    using UnityEngine;
    using elbeRo.Attributes;
    using CYVATRA.Game.Dolphin;

    public sealed class HalfpipeColliderTrigger : elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField, Tag] string targetTag = "Player";

        [SerializeField] float velocity;
        private bool isSliding;
        private bool inTrigger;

        private void Update()
        {
            if (CYVATRAGame.Paused)
                return;

            if (isSliding && inTrigger)
            {
                Vector3 vel = Dolphin.Instance.CachedRigidbody.velocity;
                // An x velocity of exactly 0 counts as leftward. Example: with velocity 8 and x =
                // 0, x becomes -8.
                if(Dolphin.Instance.CachedRigidbody.velocity.x > 0)
                {
                    vel.x = velocity;
                }
                else
                {
                    vel.x = -velocity;
                }
                Dolphin.Instance.CachedRigidbody.velocity = vel;
            }
        }

        private void OnCollisionEnter(Collision col)
        {
            if (col != null && col.collider && col.collider.CompareTag(targetTag))
                isSliding = true;
        }
        private void OnCollisionExit(Collision col)
        {
            if (col != null && col.collider && col.collider.CompareTag(targetTag))
                isSliding = false;
        }

        private void OnTriggerEnter(Collider col)
        {
            if (col != null && col.CompareTag(targetTag))
            {
                inTrigger = true;
                Dolphin.Instance.Controls.InputEnabled = false;
            }
        }
        private void OnTriggerExit(Collider col)
        {
            if (col != null && col.CompareTag(targetTag))
            {
                inTrigger = false;
                Dolphin.Instance.Controls.InputEnabled = true;
            }
        }
        private void OnDestroy()
        {
            Dolphin.Instance.Controls.InputEnabled = true;
        }
    }
}
