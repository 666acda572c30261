using System;
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Physics
{
	/// <summary>
	/// Water buoyancy of a rigidbody: whether it is under water, its buoyant volume, and the trail
	/// it leaves. The water surface is the plane y = 0; the water lifts the body against gravity
	/// by how much of it is under water (it floats mostly submerged).
	/// </summary>
	public class Buoyancy : CachedMonoBehaviour
	{
		/// <summary>
		/// The buoyant volume; tricksets scale it with the object.
		/// </summary>
		public float volume = 1f;

		/// <summary>
		/// How much of the object is under the water surface, from 0 (in the air) to 1.
		/// </summary>
		[NonSerialized]
		public float submerged;

		public event Action OnLeftWater;

		public event Action OnEnteredWater;

		private bool enableBuoyancy = true;

		private GameObject trailInstance;

		public bool EnableBuoyancy
		{
			get { return enableBuoyancy; }
			set { enableBuoyancy = value; }
		}

		/// <summary>
		/// The object counts as one unit high around its position: half submerged at the surface.
		/// </summary>
		protected virtual void FixedUpdate()
		{
			float previous = submerged;
			submerged = Depth();
			Rigidbody body = GetComponent<Rigidbody>();
			if (enableBuoyancy && submerged > 0f && body && !body.isKinematic && body.useGravity)
			{
				body.AddForce(-UnityEngine.Physics.gravity * (1.2f * submerged * volume), ForceMode.Acceleration);
			}
			if ((previous > 0f) != (submerged > 0f))
			{
				Action handler = submerged > 0f ? OnEnteredWater : OnLeftWater;
				if (handler != null) handler();
			}
		}

		private float Depth()
		{
			return Mathf.Clamp01(0.5f - cachedTransform.position.y);
		}

		/// <summary>
		/// Sets the state back to what the position says, without raising the water events.
		/// </summary>
		public void Reset()
		{
			submerged = Depth();
		}

		/// <summary>
		/// Replaces the trail with an instance of the given prefab under the given container.
		/// </summary>
		public void ApplyTrail(GameObject prefab, Transform container, bool emitInAir)
		{
			RemoveTrail();
			if (prefab)
			{
				trailInstance = Instantiate(prefab, container ? container : cachedTransform);
			}
		}

		public void RemoveTrail()
		{
			if (trailInstance)
			{
				Destroy(trailInstance);
				trailInstance = null;
			}
		}
	}

	/// <summary>
	/// The values of a particle system that ParticleSystemScaler changes, kept to restore them.
	/// </summary>
	public class ParticleSystemSettings
	{
		public ParticleSystem psys;
		public float rateOverDistanceMultiplier;
		public float startSizeMultiplier;
		public ParticleSystemScalingMode scalingMode;

		public ParticleSystemSettings(ParticleSystem system)
		{
			psys = system;
			rateOverDistanceMultiplier = system.emission.rateOverDistanceMultiplier;
			startSizeMultiplier = system.main.startSizeMultiplier;
			scalingMode = system.main.scalingMode;
		}
	}
}
