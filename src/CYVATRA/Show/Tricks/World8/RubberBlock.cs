/*
 * Controls a floating block's Rigidbody constraints and keeps it upright. Start freezes Z rotation
 * while the block is below updraftThreshold, waiting first for a running scale tween if there is
 * one. Update restores the original constraints once the block rises to that height. A crate
 * entering crateTrigger locks Y and Z position and all rotation until the crate leaves.
 * FixedUpdate adds angular velocity that turns the block toward zero Z angle.
 */
using UnityEngine;
using elbeRo.Audio;
using elbeRo.Physics;
using elbeRo.Singleton;
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;

namespace CYVATRA.Show.Tricks.World8
{
    public sealed class RubberBlock: elbeRo.General.CachedMonoBehaviour
    {
        [SerializeField] private Collider crateTrigger;
        [SerializeField] private LayerMask crateLayerMask;
        
		private Rigidbody body;
		/// <summary>
		/// Captured in OnEnable before Start adds any freeze, so restoring it undoes the Z-rotation
		/// lock.
		/// </summary>
		private RigidbodyConstraints originalConstraints;
		/// <summary>
		/// Starts false. SetConstraints sets it false again, so Update knows to restore the
		/// constraints once the block reaches the height.
		/// </summary>
		private bool hasReachedSurface;

        [SerializeField] private bool keepUpright = true;
        [SerializeField] private float uprightSpeed = 0.1f;
        [SerializeField] private bool correctInAir = true;
        /// <summary>
        /// A world-space Y position used in both Update and SetConstraints.
        /// </summary>
        [SerializeField] private float updraftThreshold = 46f;

        protected override void Awake()
		{
			base.Awake();
			
			if(crateTrigger != null)
			{
				TriggerDelegate triggerDelegate = crateTrigger.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = crateLayerMask;
				triggerDelegate.hideFlags = HideFlags.HideInInspector;
				triggerDelegate.TriggerEnter += HandleCrateTriggerEnter;
                triggerDelegate.TriggerExit += HandleCrateTriggerExit;
			}
		}

        protected override void OnEnable()
		{
			base.OnEnable();

			// The Rigidbody is fetched here. The trigger handlers, Update and SetConstraints use
			// it without a null check.
			body = GetComponent<Rigidbody>();
			
			if(body != null)
			{
				originalConstraints = body.constraints;
			}
		}

        private void Start()
        {
            ObstacleEffectTweenScale obstacleEffect = GetComponent<ObstacleEffectTweenScale>();
            // Constraints are delayed until the scale tween finishes, so the freeze applies only
            // once the tween is done.
            if(obstacleEffect && obstacleEffect.IsTweening)
            {
                obstacleEffect.OnTweenComplete += SetConstraints;
            }
            else
                SetConstraints();
        }

		void Update()
		{
			if(!hasReachedSurface)
			{
				// This runs once; after the threshold is reached, Update does nothing more.
				if(cachedTransform.position.y >= updraftThreshold)
				{
					hasReachedSurface = true;
					body.constraints = originalConstraints;
				}
			}
		}

        void FixedUpdate()
        {
            // Keep the block upright
            if(keepUpright)
            {
                Buoyancy buoyancy = GetComponent<Buoyancy>();
                // When correctInAir is false, a block with submerged below 0.05 is left
                // uncorrected.
                if(buoyancy != null && !correctInAir && buoyancy.submerged < 0.05f)
                    return;
                
                // This local hides the body field and is fetched again on every physics step.
                Rigidbody body = GetComponent<Rigidbody>();
                if(body != null)
                {
                    var zAngle = body.transform.eulerAngles.z;
                    // Zero Z spin on an upright block is taken as settled and all angular
                    // velocity is cleared; a block resting tilted is still corrected.
                    if(Mathf.Approximately(body.angularVelocity.z, 0) && Mathf.Approximately(zAngle, 0))
                    {
                        body.angularVelocity = Vector3.zero;
                        return;
                    }

                    // Folds the angle into 0–180 and scales it to 0–1. For example, 30° gives
                    // 0.167 and so does 330°. With uprightSpeed 0.1, each step adds −0.0167 for
                    // 30° and +0.0167 for 330°, always turning toward 0.
                    float angle = zAngle > 180 ? 360 - zAngle : zAngle;
                    angle /= 180;

                    if(zAngle < 180)
                        body.angularVelocity += new Vector3(0, 0, -angle * uprightSpeed);
                    else
                        body.angularVelocity += new Vector3(0, 0, angle * uprightSpeed);
                }
            }
        }

		private void HandleCrateTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			// This replaces the constraints entirely, so any Z freeze from SetConstraints is
			// dropped as well.
			body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		}

        private void HandleCrateTriggerExit(Collider thisCollider, Collider otherCollider)
        {
            // Exiting restores the pre-freeze constraints, including while the block is still
            // below the threshold.
            body.constraints = originalConstraints;
        }

        private void SetConstraints()
        {
            // Blocks that are already at or above the threshold get no freeze.
            if(cachedTransform.position.y < updraftThreshold)
            {
                hasReachedSurface = false;
                body.constraints |= RigidbodyConstraints.FreezeRotationZ;
            }
        }
    }
}
