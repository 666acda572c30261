namespace CYVATRA.Show.Tricks
{
    using elbeRo.Audio;
    using elbeRo.EventSystems;
    using elbeRo.EventSystems.Events;
    using elbeRo.General;
    using elbeRo.Singleton;
    using elbeRo.Utilities;
    using CYVATRA.Game.Dolphin;
    using CYVATRA.Physics;
    using UnityEngine;

    /// <summary>
    /// Pin used in an angled <see cref="BowlingSlide"/> game
    /// </summary>
    [AddComponentMenu("CYVATRA/Show/Objective/BowlingPinAngled")]
    [RequireComponent(typeof(Buoyancy), typeof(Objective))]
    public sealed class BowlingPinAngled : CachedMonoBehaviour
    {
        /// <summary>
        /// The sound made when hit
        /// </summary>
        [SerializeField]
        private AudioClip hitSound;

        /// <summary>
        /// Reference to the Buoyancy component
        /// </summary>
        private Buoyancy buoyancy;

        /// <summary>
        /// Will the pin complete the show when it tilts over
        /// </summary>
        [SerializeField]
        private bool winOnTiltOver = true;

        /// <summary>
        /// Should the pin be put to sleep when its tween completes
        /// </summary>
        [SerializeField]
        private bool isAsleep = false;

        /// <summary>
        /// A LayerMask which defines what layers the pin should listen to.
        /// </summary>
        [SerializeField]
        private LayerMask targetLayerMask = 1;

        /// <summary>
        /// Tween script on this pin
        /// </summary>
        private ObstacleEffectTweenScale tweenScale;

        /// <summary>
        /// This pin's RigidBody
        /// </summary>
        private Rigidbody cachedRigidbody;

        /// <summary>
        /// Boolean value weather this pin has been knocked under water or down
        /// </summary>
        public bool IsFallen
        {
            get
            {
                if (this.buoyancy && this.cachedTransform)
                {
                    // Stricter tilt than the straight pin: up.y below 0.75, about 41 degrees, and
                    // only counted when winOnTiltOver is set; submersion always counts.
                    return (this.buoyancy.submerged > 0 || (this.cachedTransform.up.y < 0.75f && this.winOnTiltOver));
                }

                return false;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            this.buoyancy = this.GetComponent<Buoyancy>();
            this.tweenScale = this.GetComponent<ObstacleEffectTweenScale>();
            this.cachedRigidbody = this.GetComponent<Rigidbody>();

            // Only pins marked asleep subscribe, so others keep their physics awake after the
            // tween.
            if (this.tweenScale != null && this.isAsleep)
            {
                this.tweenScale.OnTweenComplete += OnTweenComplete;
            }
        }

        private void Start()
        {
            this.FindPlatform();
        }

        private void OnCollisionEnter(Collision collision)
        {
            Rigidbody otherBody = collision.gameObject.GetComponent<Rigidbody>();
            if (!this.IsFallen && LayerMaskUtility.ContainsLayer(this.targetLayerMask, collision.gameObject.layer) && otherBody)
            {
                Vector3 collisionVelocity = otherBody.velocity;
                if (collisionVelocity.sqrMagnitude > 1f)
                {
                    AudioManager.PlayOneShot(this.hitSound, 1f, 1f);
                    this.cachedRigidbody.AddExplosionForce(otherBody.velocity.magnitude, this.cachedTransform.position, this.GetComponent<Collider>().bounds.extents.x);
                }
            }
        }

        public void PutToSleep()
        {
            cachedRigidbody.Sleep();
        }

        private void OnTweenComplete()
        {
            tweenScale.OnTweenComplete -= OnTweenComplete;
            PutToSleep();
        }

        private void FindPlatform()
        {
            // Needs a parent; the nearest BowlingSlide among the parent's children is chosen by
            // squared distance.
            BowlingSlide[] slides = this.transform.parent.GetComponentsInChildren<BowlingSlide>();
            BowlingSlide closest = null;
            float closestDistance = float.MaxValue;

            int i = 0, c = slides.Length;
            while (i < c)
            {
                float dist = (slides[i].transform.position - this.transform.position).sqrMagnitude;
                if (dist < closestDistance)
                {
                    closestDistance = dist;
                    closest = slides[i];
                }

                ++i;
            }

            if (closest)
            {
                closest.AddPin(this);
            }
            else
            {
                Debug.LogError("No Bowling slide found for bowling pin");
            }

            // The pin sleeps even when no slide was found, so it stays put until something hits
            // it.
            this.cachedRigidbody.Sleep();
        }
    }
}
