/*
 * Destructible barrel that registers with the BarrelIsland below it and explodes when hit hard. In
 * Start, and in every Update while no island is known, it casts a ray straight down and registers
 * with the first hit collider that carries a BarrelIsland. A rigidbody on targetLayerMask hitting
 * it faster than 1 unit per second plays a sound and spawns the pooled explosion. The barrel is
 * then removed from its island, with the hitting object passed along, and the barrel is destroyed.
 */
using Prime31;
using elbeRo.Audio;
using elbeRo.Extensions;
using elbeRo.Pooling;
using elbeRo.Utilities;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/Objective/Barrel")]
	public sealed class Barrel : elbeRo.General.CachedMonoBehaviour {

		public AudioClip hitSound;

        public GameObject ExplosionEffect;

		private BarrelIsland platform;

		/// <summary>
		/// The mask value 1 selects only layer 0.
		/// </summary>
		public LayerMask targetLayerMask = 1;

		private void Start() {
			FindBarrelIsland();
		}

		private void FindBarrelIsland()
		{
			RaycastHit[] hits = UnityEngine.Physics.RaycastAll(new Ray(cachedTransform.position, Vector3.down));
			if (hits.Length > 0)
			{
				foreach (RaycastHit hit in hits)
				{
					platform = hit.collider.GetComponent<BarrelIsland>();
					if (platform)
					{
						platform.AddBarrel(this);
						break;
					}
				}
			}
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			if (LayerMaskUtility.ContainsLayer(targetLayerMask, collision.gameObject.layer)
				&& collision.gameObject.GetComponent<Rigidbody>())
			{
				// Comparing the squared speed with 1 means the same as speed above 1, without
				// taking a square root.
				if (collision.gameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > 1f)
				{
                    AudioManager.Play("barrel");
                    GameObjectPool.Instantiate(ExplosionEffect, null, base.transform.position, null);

					if (platform) {
						platform.RemoveBarrel(this, collision.gameObject);
					}

					Destroy(gameObject);
				}
			}
		}

		public void Update()
		{
			if (platform == null)
			{
				// A failed search leaves platform null, so the ray is cast again on every frame
				// until an island is found.
				FindBarrelIsland();
			}
		}

		public void WasAddedToPlatform(BarrelIsland p)
		{
			/* Barrels can get added once by trigger and once by ray. Remove old platform. */
			if (platform != p)
			{
				if (platform)
				{
					platform.RemoveBarrel(this, null);
				}
				platform = p;
			}
		}
	}
}
