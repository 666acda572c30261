/*
 * Detects when an object with the target tag touches this collectible, by trigger or by physics
 * collision, and routes both into the overridable OnCollected, which messages the touching object
 * and then raises Collected; BonusFish overrides it and calls the base first.
 */
namespace CYVATRA.Show.Tricks
{
    using elbeRo.Attributes;
    using elbeRo.General;
    using System;
    using UnityEngine;

    /// <summary>
    /// Base class for Collecible-type objects.
    /// </summary>
    [RequireComponent(typeof(Obstacle))]
    [AddComponentMenu("CYVATRA/Show/Objective/Collectible")]
    public class Collectible : CachedMonoBehaviour
    {
        /// <summary>
        /// Copisole target tag (dolphin player)
        /// </summary>
        [SerializeField]
        [Tag]
        public string targetTag = "Player";

        /// <summary>
        /// On collected event.
        /// </summary>
        public event Action<Collectible, GameObject> Collected;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(targetTag))
                this.OnCollected(other.gameObject);
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.collider.CompareTag(this.targetTag))
                this.OnCollected(collision.collider.gameObject);
        }

        protected virtual void OnCollected(GameObject other)
        {
            // DontRequireReceiver lets the message go unhandled without an error when the touching
            // object has no OnCollected method.
            other.SendMessage("OnCollected", this.cachedGameObject, SendMessageOptions.DontRequireReceiver);

            if (this.Collected != null)
            {
                this.Collected(this, other);
            }
        }
    }
}
