/*
 * Keeps a rigidbody block upright by nudging its z angular velocity, and switches its rigidbody
 * constraints between locked and original states. OnEnable records the original constraints;
 * Start, or the end of a running scale tween, freezes z rotation while the block sits below the
 * updraft height, and Update restores the originals once it rises to that height. A trigger wired
 * in Awake freezes rotation and Y/Z position while a crate-layer collider is inside, flags the
 * crate as resting on a non-crate, and restores the originals on exit.
 */
using UnityEngine;

namespace CYVATRA.Tricks.World8
{
    public sealed class RubberBlock : CachedMonoBehaviour
    {

        /// <summary>
        /// Optional; when unassigned no crate handling is wired and the crate flags are never set.
        /// </summary>
        [SerializeField]
        private Collider crateTrigger;

        [SerializeField]
        private LayerMask crateLayerMask;

		private Rigidbody body;
        /// <summary>
        /// Restored both on crate exit and when the block first reaches the updraft height.
        /// </summary>
        private RigidbodyConstraints originalConstraints;

        [SerializeField]
        private bool keepUpright = true;
        
		[SerializeField]
        private float uprightSpeed = 0.1f;

        [SerializeField]
        private bool correctInAir = true;

        /// <summary>
        /// World-space y height; reaching it ends the z-rotation lock set in SetConstraints.
        /// </summary>
        [SerializeField]
        private float updraftThreshold = 46f;

        /// <summary>
        /// Makes the restore in Update happen once, so later constraint changes are not overwritten
        /// each frame.
        /// </summary>
        private bool hasReachedSurface = false;

        protected override void Awake()
        {
            base.Awake();

            if (crateTrigger != null)
            {
                elbeRo.Physics.TriggerDelegate triggerDelegate = crateTrigger.gameObject.AddComponent<elbeRo.Physics.TriggerDelegate>();

                triggerDelegate.ignoreTrigger = false;
                triggerDelegate.targetLayerMask = crateLayerMask;
                triggerDelegate.hideFlags = HideFlags.NotEditable;

                triggerDelegate.TriggerEnter += HandleCrateTriggerEnter;
                triggerDelegate.TriggerExit += HandleCrateTriggerExit;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Update, the trigger handlers and SetConstraints use this without a null check, so a
            // Rigidbody must be present.
            this.body = this.GetComponent<Rigidbody>();
            if (this.body != null)
            {
                this.originalConstraints = this.body.constraints;
            }
        }

        void Start()
        {
            ObstacleEffectTweenScale tween = GetComponent<ObstacleEffectTweenScale>();
            if (tween && tween.IsTweening)
            {
                // Defers the z lock until the scale tween finishes.
                tween.onTweenComplete += SetConstraints;
            }
            else
            {
                this.SetConstraints();
            }
        }

		public void Update()
		{
			if (!this.hasReachedSurface)
			{
				if (this.cachedTransform.position.y >= this.updraftThreshold)
				{
					this.hasReachedSurface = true;
					this.body.constraints = this.originalConstraints;
				}
			}
		}

		public void FixedUpdate()
		{									
            if (this.keepUpright)
            {		
				CYVATRA.Physics.Buoyancy buoyancy = GetComponent<CYVATRA.Physics.Buoyancy>();

				// if the buoyancy component exists and correcting in air is disabled and the object is not in the water
				if (buoyancy != null && !correctInAir && buoyancy.submerged < 0.05f)
				{
					// don't do anything
					return;
				}

                Rigidbody body = GetComponent<Rigidbody>();

                if (body != null)
                {
                    // current z angle of the body
                    float currentAngle = body.transform.eulerAngles.z;		

					// stop rotation if angular velocity is near 0 and the body is upright
					if (Mathf.Approximately(body.angularVelocity.z, 0.0f) && Mathf.Approximately(Mathf.DeltaAngle(currentAngle, 0.0f), 0.0f))
					{
						// Snaps a settled, level block to rest so small residual spin does not
						// accumulate.
						body.angularVelocity = Vector3.zero;
						return;
					}
                    
					// fold angle, so that we can map it on 0 to 1 range
					float weight = (currentAngle > 180.0f) ? 360.0f - currentAngle : currentAngle;

					// E.g. z = 30 gives weight 30/180 ≈ 0.167, adding -0.0167 with uprightSpeed
					// 0.1; z = 330 folds to 30 and adds +0.0167, so both sides turn back toward 0.
					weight /= 180.0f;

                    // the body is rotated to the left
                    if (currentAngle < 180)
                    {
                        body.angularVelocity += new Vector3(0, 0, -weight * this.uprightSpeed);
                    }
                    else // the body is rotated to the right
                    {
                        body.angularVelocity += new Vector3(0, 0, weight * this.uprightSpeed);
                    }
                }                
            }           
		}

        private void HandleCrateTriggerEnter(Collider thisCollider, Collider otherCollider)
        {
            body.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;

            Crate crate = otherCollider.GetComponent<Crate>();

            if (crate != null)
            {
                crate.OnTopOfNonCrate = true;
            }
        }

        private void HandleCrateTriggerExit(Collider thisCollider, Collider otherCollider)
        {
            // Restores the originals whatever the state was, which also drops a z lock from
            // SetConstraints.
            body.constraints = originalConstraints;

            Crate crate = otherCollider.GetComponent<Crate>();

            if (crate != null)
            {
                crate.OnTopOfNonCrate = false;
            }
        }

        private void SetConstraints()
        {
            // Above the threshold nothing is locked; Update then restores originals on its next
            // frame.
            if (this.cachedTransform.position.y < this.updraftThreshold)
            {
                this.hasReachedSurface = false;
                this.body.constraints = body.constraints | RigidbodyConstraints.FreezeRotationZ;
            }
        }
    }
}
