namespace CYVATRA.Show.Tricks
{
    using elbeRo.Audio;
    using elbeRo.General;
    using elbeRo.Utilities;
    using CYVATRA.Physics;
    using UnityEngine;

    /// <summary>
    /// Pin used in a <see cref="Bowling"/> game
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/BowlingPin")]
    [RequireComponent(typeof(Buoyancy))]
    public sealed class BowlingPin : CachedMonoBehaviour
    {
        /// <summary>
        /// The ssound made when hit
        /// </summary>
        public AudioClip hitSound;

        /// <summary>
        /// Reference to the Buoyancy component
        /// </summary>
        private Buoyancy buoyancy;

        /// <summary>
        /// A boolean value whether or not this pin has been added to a game
        /// </summary>
        private bool hasPlatform;

        /// <summary>
        /// A LayerMask which defines what layers the pin should listen to.
        /// </summary>
        public LayerMask targetLayerMask = 1;

        /// <summary>
        /// Boolean value weather this pin has been knocked over or under water
        /// </summary>
        public bool IsFallen
        {
            get
            {
                if (this.buoyancy && this.cachedTransform)
                {
                    // Fallen means partly under water or tilted more than 60 degrees from upright
                    // (up.y below 0.5).
                    return this.buoyancy.submerged > 0 || this.cachedTransform.up.y < 0.5f;
                }

                return false;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.buoyancy = this.GetComponent<Buoyancy>();
        }

        /// <summary>
        /// Find the platform initially
        /// </summary>
        private void Start()
        {
            ObstacleEffectTweenScale tween = this.GetComponent<ObstacleEffectTweenScale>();
            if (tween && tween.IsTweening)
            {
                tween.OnTweenComplete += this.FindPlatform;
            }
            else
            {
                this.FindPlatform();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only rigidbodies on the target layers that move faster than 1 m/s (sqrMagnitude
            // above 1) trigger a hit.
            if (!this.IsFallen && LayerMaskUtility.ContainsLayer(this.targetLayerMask, collision.gameObject.layer) && collision.gameObject.GetComponent<Rigidbody>())
            {
                var collisionVelocity = collision.gameObject.GetComponent<Rigidbody>().velocity;
                if (collisionVelocity.sqrMagnitude > 1f)
                {
                    AudioManager.PlayOneShot(this.hitSound, 1f, 1f);
                    // The push scales with the other body's speed, centred on the pin, radius its
                    // half-width.
                    this.GetComponent<Rigidbody>().AddExplosionForce(collision.gameObject.GetComponent<Rigidbody>().velocity.magnitude, this.cachedTransform.position, this.GetComponent<Collider>().bounds.extents.x);
                }
            }
        }

        /// <summary>
        /// Keep looking for the platform until it is found
        /// </summary>
        public void Update()
        {
            if (!this.hasPlatform)
            {
                // Keeps casting every frame until a Bowling is found below, which covers platforms
                // that appear late.
                this.FindPlatform();
            }
        }

        /// <summary>
        /// Find the platform
        /// </summary>
        private void FindPlatform()
        {
            ObstacleEffectTweenScale tween = this.GetComponent<ObstacleEffectTweenScale>();
            if (tween)
            {
                tween.OnTweenComplete -= this.FindPlatform;
            }

            // Casts straight down and registers with the first hit carrying Bowling; results are
            // not sorted by distance.
            RaycastHit[] hits = Physics.RaycastAll(new Ray(this.cachedTransform.position, -Vector3.up));
            for (int i = 0; i < hits.Length; i++)
            {
                Bowling foundPlatform = hits[i].collider.GetComponent<Bowling>();
                if (foundPlatform)
                {
                    foundPlatform.AddPin(this);
                    this.hasPlatform = true;
                    break;
                }
            }
        }
    }
}
