/*
 * Crate that falls by moving its rigidbody directly while nothing is beneath it, and completes its
 * Objective when a player agent enters its trigger. A TriggerDelegate added to the bottom trigger
 * records what lies below, filtered by bottomTriggerLayerMask. FixedUpdate resets the fall speed
 * while any contact exists and otherwise shifts the body down by a growing step. A contact
 * belonging to an Objective is stored as that objective's game object and is also dropped when
 * that objective completes, so a crate resting on a finished crate starts falling again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYVATRA.Physics;
using elbeRo.Physics;
using CYVATRA.Game.Dolphin;
using CYVATRA.UI;
using elbeRo.Pooling;
using elbeRo.Audio;
using elbeRo.Attributes;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/Objective/Crate")]
	public sealed class Crate : elbeRo.General.CachedMonoBehaviour
	{
		#region Fields

		[SerializeField]
		private float acceleration = 1.0f;

		[SerializeField] [Tag]
		private string targetTag = "Player";

		[SerializeField]
		private LayerMask layerMask = -1;

		[SerializeField]
		private AudioClip hitSound;

		[SerializeField]
		private GameObject ExplosionEffect;

		[SerializeField]
		private Collider bottomTrigger;

		[SerializeField]
		private LayerMask bottomTriggerLayerMask;




		/// <summary>
		/// Objects currently below the crate. Colliders that belong to an Objective are stored
		/// under the objective's game object, so TriggerExit and the completion handler look up the
		/// same entry.
		/// </summary>
		private List<GameObject> contacts = new List<GameObject>();

		private Buoyancy buoyancy;

		private Objective objective;

		private float customVelocity = 0.0f;

		private Rigidbody cachedRigidbody;

		#endregion



		#region Methods

		protected override void Awake ()
		{
			base.Awake();

			if(bottomTrigger != null)
			{
				var tg = bottomTrigger.gameObject.AddComponent<TriggerDelegate>();
				tg.ignoreTrigger = false;
				tg.targetLayerMask = bottomTriggerLayerMask;
				// NotEditable keeps the added component from being changed in the inspector.
				tg.hideFlags = HideFlags.NotEditable;
				tg.TriggerEnter += TriggerEnter;
				tg.TriggerExit += TriggerExit;
			}
			
			buoyancy = GetComponent<Buoyancy>();
			objective = GetComponent<Objective>();
			cachedRigidbody = GetComponent<Rigidbody>();
		}
		public void FixedUpdate()
		{
			if(contacts.Count > 0)
			{
				customVelocity = 0.0f;
			}
			else
			{
				// Downward speed grows by acceleration each physics step. With acceleration 1 and
				// a 0.02 s step, the crate moves down by 0.02, then 0.04, then 0.06 units.
				customVelocity += acceleration * Time.fixedDeltaTime;
				
				// The position is written directly instead of setting the rigidbody velocity, so
				// the fall comes only from customVelocity.
				cachedRigidbody.position = cachedRigidbody.position - new Vector3(0.0f, customVelocity, 0.0f);
			}
		}
		public void OnTriggerEnter(Collider other)
		{
			var go = other.gameObject;

            var agent = go.GetComponent<CYVATRA.Game.IPlayerAgent>();
			if(agent != null)
			{
				AudioManager.Play("barrel");

				GameObjectPool.Instantiate(ExplosionEffect, null, transform.position);
				
				// The touching agent is credited before the crate object is destroyed.
				objective.SetCompleted(agent);
				
				Destroy(gameObject);
			}
		}

		private void TriggerEnter(Collider thisCollider, Collider other)
		{
			GameObject go = other.gameObject;

			// The check uses the collider's own object, while the stored entry may be the
			// objective's game object.
			if(!contacts.Contains(go))
			{
				var o = go.GetComponentInParent<Objective>();
				if(o)
				{
					o.onObjectiveCompleted += HandleOtherObjectiveCompleted;
					contacts.Add(o.cachedGameObject);
				}
				else
				{
					contacts.Add(go);
				}
			}
		}
		private void TriggerExit(Collider thisCollider, Collider other)
		{
			GameObject go = other.gameObject;

			// The collider is mapped to its objective's game object, so the lookup matches how
			// TriggerEnter stored the entry.
			var o = go.GetComponentInParent<Objective>();
			if(o)
			{
				go = o.cachedGameObject;
			}

			if(contacts.Contains(go))
			{
				LostContactBelow(go);
			}
		}
		private void HandleOtherObjectiveCompleted (Objective objective)
		{
			LostContactBelow(objective.cachedGameObject);
		}
		/// <summary>
		/// Removing the entry also unsubscribes from the objective's completion event, so a
		/// finished or departed crate no longer calls back here.
		/// </summary>
		private void LostContactBelow(GameObject go)
		{
			if(contacts.Contains(go))
			{
				var o = go.GetComponentInParent<Objective>();
				if(o)
				{
					o.onObjectiveCompleted -= HandleOtherObjectiveCompleted;
					contacts.Remove(o.cachedGameObject);
				}
				else
				{
					contacts.Remove(go);
				}
			}
		}

		#endregion
	}
}
