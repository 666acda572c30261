namespace CYVATRA.Show.Tricks
{
	using System;
	using System.Collections.Generic;
	
	using elbeRo.General;
	using elbeRo.Extensions;
	using elbeRo.Pooling;
	
	using CYVATRA.Physics;

	using UnityEngine;

	/// <summary>
	/// Obstacle effect tween scale.
	/// </summary>
	[AddComponentMenu("CYVATRA/ObstacleEffectTweenScale")]
	public sealed class ObstacleEffectTweenScale : ObstacleEffect
	{
		/// <summary>
		/// The on tween complete.
		/// </summary>
		public event Action OnTweenComplete;
		
		#region Common Lerp Variables
		
		/// <summary>
		/// The delay before tweening out.
		/// </summary>
		[SerializeField]
		private float outDelay = 0.5f;
		
		/// <summary>
		/// The ease type in.
		/// </summary>
		[SerializeField]
		private GoEaseType easeTypeIn;
		
		/// <summary>
		/// The ease type out.
		/// </summary>
		[SerializeField]
		private GoEaseType easeTypeOut;
		
		/// <summary>
		/// Whether to tween in.
		/// </summary>
		[SerializeField]
		private bool tweenIn = true;
		
		/// <summary>
		/// Tweens the out.
		/// </summary>
		[SerializeField]
		private bool tweenOut = true;
		
		/// <summary>
		/// The time.
		/// </summary>
		[SerializeField]
		private float time;
		
		#endregion
		
		#region In Lerp Variables
		
		/// <summary>
		/// The height offset for the lerp.
		/// </summary>
		[SerializeField]
		private float heightOffset = 20.0f;

		#endregion
		
		/// <summary>
		/// Effect to play when the trick is about to tween in.
		/// </summary>
		[SerializeField]
		private GameObject inEffect;
		
		/// <summary>
		/// Effect to play when the trick is about to be destroyed.
		/// </summary>
		[SerializeField]
		private GameObject outEffect;
		
		#region Out Lerp Variables
		
		/// <summary>
		/// The height offset when being destroyed.
		/// </summary>
		[SerializeField]
		[Tooltip("This height gets added when tweening out")]
		private float tweenOutHeightOffset;
		
		#endregion
		
		/// <summary>
		/// The intermediate mesh renderers.
		/// </summary>
		private HashSet<MeshRenderer> intermediateMeshRenderer = new HashSet<MeshRenderer>();
		
		/// <summary>
		/// The cloths.
		/// </summary>
		private Cloth[] cloth = new Cloth[0] ;
		
		/// <summary>
		/// The current tween.
		/// </summary>
		private GoTween currentTween;
		
		/// <summary>
		/// Gets a value indicating whether this instance is tweening.
		/// </summary>
		/// <value><c>true</c> if this instance is tweening; otherwise, <c>false</c>.</value>
		public bool IsTweening
		{
			get
			{
				// Non-null from the start of the in or out tween until its completion callback
				// clears it; an obstacle created without tweening never sets it.
				return this.currentTween != null;
			}
		}
		
		/// <summary>
		/// Gets the time.
		/// </summary>
		/// <value>The time.</value>
		public float Time 
		{
			get
			{
				return this.time;
			}
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// Includes inactive children so cloth under disabled objects is also toggled during
			// the tweens.
			this.cloth = base.GetComponentsInChildren<Cloth>(true);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy()
		{
			if (!CachedMonoBehaviour.IsApplicationShuttingDown)
			{
				// Skipped during application shutdown; otherwise tweens still targeting this
				// transform would keep running against a destroyed object.
				Go.killAllTweensWithTarget(this.cachedTransform);
			}
		}

		/// <summary>
		/// Raises the create event.
		/// </summary>
		/// <param name='tween'>
		/// Tween.
		/// </param>
		protected override void OnCreate(bool tween)
		{
			base.OnCreate(tween);
			
			if (this.tweenIn && tween)
			{
				// Remembers each body's original kinematic flag so the completion callback can
				// restore it instead of forcing every body back to dynamic.
				var rigidBodies = new Dictionary<Rigidbody, bool>();
				
				base.gameObject.ForEachComponent<Rigidbody>((body) =>
				{
					rigidBodies[body] = body.isKinematic;
					body.isKinematic = true;
				});
				
				var buoyancy = base.GetComponent<Buoyancy>();
				
				if (buoyancy)
				{
					buoyancy.EnableBuoyancy = false;
				}
				
				if (this.inEffect)
				{
					GameObjectPool.Instantiate(this.inEffect, null, this.cachedTransform.position, this.cachedTransform.rotation);
				}
				
				// Only solid colliders are switched off while growing; trigger colliders stay live
				// so trigger-based objectives keep working.
				var colliders = base.GetComponentsInChildren<Collider>();
				
				foreach (var collider in colliders)
				{
					if (!collider.isTrigger)
					{
						collider.enabled = false;
					}
				}
				
				this.SetClothEnabled(false);
				
				// Go.from animates from the given values to the current ones, so the obstacle
				// rises from heightOffset above and grows from near-zero scale. The in tween lasts
				// twice Time, e.g. 2 seconds when Time is 1.
				this.currentTween = Go.from(this.cachedTransform, this.Time * 2.0f, new GoTweenConfig()
                    .position(this.cachedTransform.position + Vector3.up * this.heightOffset)
                    .scale(Vector3.one * 0.00001f)
                    .setEaseType(this.easeTypeIn)
					.onComplete(goTween =>
					{
						this.gameObject.ForEachComponent<Rigidbody>((body) =>
						{
							// Bodies found now but not present at start are left non-kinematic.
							body.isKinematic = rigidBodies.ContainsKey(body) && rigidBodies[body];
						});
						
						if (buoyancy)
						{
							buoyancy.EnableBuoyancy = true;
						}
						
						foreach (var collider in colliders)
						{
							// The null check guards against colliders destroyed while the tween
							// was running.
							if (collider != null && !collider.isTrigger)
							{
								collider.enabled = true;
							}
						}
						
						this.currentTween = null;
						this.SetClothEnabled(true);
						
						if (this.OnTweenComplete != null)
						{
							this.OnTweenComplete();
						}
					}
				));
			}
			else
			{
				// Listeners are still notified when no tween plays, so anything waiting on
				// OnTweenComplete starts immediately.
				if (this.OnTweenComplete != null)
				{
					this.OnTweenComplete();
				}
			}
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		/// <param name='tween'>
		/// Tween.
		/// </param>
		protected override void OnRemove(bool tween)
		{
			base.OnRemove(tween);
			
			if (tween && this.tweenOut)
			{
				// Position is relative, so the obstacle drifts up by tweenOutHeightOffset while
				// shrinking to near-zero scale over Time.
				this.currentTween = new GoTween(this.cachedTransform, this.Time, new GoTweenConfig()
                    .position(Vector3.up * this.tweenOutHeightOffset, true)
                    .scale(Vector3.one * 0.00001f)
                    .setEaseType(this.easeTypeOut)
					.onIterationStart(goTween =>
					{
						// Physics, colliders, cloth and the out effect are switched off when the
						// tween starts, which is after outDelay, not when removal is requested.
						this.gameObject.ForEachComponent<Rigidbody>((body) =>
						{
							body.isKinematic = true;
						});
						
						var buoyancy = base.GetComponent<Buoyancy>();
						
						if (buoyancy)
						{
							buoyancy.EnableBuoyancy = false;
						}
					
						foreach (var collider in base.GetComponentsInChildren<Collider>())
						{
							if (!collider.isTrigger)
							{
								collider.enabled = false;
							}
						}
						
						if (this.outEffect)
						{
							GameObjectPool.Instantiate(this.outEffect, null, this.cachedTransform.position, this.cachedTransform.rotation);
						}
						
						this.SetClothEnabled(false);
					}
					)
					.onComplete(
						(goTween) =>
						{
							this.currentTween = null;
							this.cachedGameObject.Destroy();
						}
					)
				);
				
				var sequence = new GoTweenChain();
				
				// The chain waits outDelay seconds before the shrink, e.g. 0.5 s delay plus Time.
				sequence.appendDelay(this.outDelay).append(this.currentTween).play();
			}
			else
			{
				// Without tweening the object is destroyed at once and OnTweenComplete is not
				// raised.
				this.cachedGameObject.Destroy();
			}
		}
		
		/// <summary>
		/// Set the enabled state of all cloth.
		/// </summary>
		private void SetClothEnabled(bool enabled)
		{
			for (int i = 0; i < this.cloth.Length; i++)
			{
				this.cloth[i].enabled = enabled;
			}
		}
	}
}
