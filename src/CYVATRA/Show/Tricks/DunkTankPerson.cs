/*
 * Person seated over the dunk tank, driven by a state machine that runs Waiting, Suspence,
 * Falling, Dunked and Leaving in that order. StartDrop makes the camera follow her with movie
 * bars, plays a wave and enables buoyancy, and after fallwait she falls. Falling destroys the
 * floor and unparents her. LateUpdate switches to Dunked once buoyancy reports at least 0.6
 * submerged, which swaps in wet hair and body material. After swimwait she swims off under a
 * constant force while the camera returns to the dolphin, and after donewait the Objective is
 * completed. Pending coroutines are killed on destroy.
 */
using CYVATRA.Game.Dolphin;
using CYVATRA.Physics;
using CYVATRA.UI;
using elbeRo.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/DunkTankPerson")]
	public sealed class DunkTankPerson : elbeRo.General.CachedMonoBehaviour
	{
		/// <summary>
		/// Set by DunkTankObjective in its Awake and completed from Done.
		/// </summary>
		public Objective Objective {
			get;
			set;
		}

		#region Methods
		[SerializeField]
		private GameObject floor;

		[SerializeField]
		private float fallwait = 0.5f;

		[SerializeField]
		private float swimwait = 1.5f;

		[SerializeField]
		private float donewait = 3.0f;

		/// <summary>
		/// Force given to the ConstantForce component when leaving, which drives her swim-away.
		/// </summary>
		[SerializeField]
		private Vector3 leaveforce;

		[SerializeField]
		private GameObject headHappy;

		[SerializeField]
		private GameObject headSurprise;

		[SerializeField]
		private GameObject hairDry;

		[SerializeField]
		private GameObject hairWet;

		[SerializeField]
		private GameObject body;

		[SerializeField]
		private Material dryMaterial;

		[SerializeField]
		private Material wetMaterial;
		
		[SerializeField] [elbeRo.Attributes.LayerField]
		private int fallingLayer;

		
		private State state;

		private elbeRo.General.Coroutine fallingTransitionCoroutine;

		private elbeRo.General.Coroutine swimOutTransitionCoroutine;

		private elbeRo.General.Coroutine doneCoroutine;

		private Buoyancy buoyancy;

		private Rigidbody cachedRigidbody;


		protected override void Awake()
		{
			base.Awake();
			
			var anim = GetComponent<Animation>();
			anim["audience_girl_sit_idle"].wrapMode = WrapMode.Loop;
			anim["audience_girl_swim"].wrapMode = WrapMode.Loop;
			anim["audience_girl_swim_idle"].wrapMode = WrapMode.Loop;
			elbeRo.General.ELBEROTools.SetActive(headSurprise, false);
			elbeRo.General.ELBEROTools.SetActive(hairWet, false);

			// The surprise head and wet hair start hidden but already carry the wet material.
			// Later, only the body material is swapped, in Dunked.
			headSurprise.GetComponent<Renderer>().sharedMaterial = this.wetMaterial;
			headHappy.GetComponent<Renderer>().sharedMaterial = this.dryMaterial;
			hairDry.GetComponent<Renderer>().sharedMaterial = this.dryMaterial;
			hairWet.GetComponent<Renderer>().sharedMaterial = this.wetMaterial;
			body.GetComponent<Renderer>().sharedMaterial = this.dryMaterial;
			
			buoyancy = GetComponent<Buoyancy>();
			// Buoyancy stays off until Suspence, so she is not lifted while seated.
			buoyancy.enabled = false;
			
			cachedRigidbody = GetComponent<Rigidbody>();
			SetState(State.Waiting);
		}

		private void OnDestroy()
		{
			if(fallingTransitionCoroutine != null)
			{
				fallingTransitionCoroutine.KillCoroutine();
				fallingTransitionCoroutine = null;
			}

			if(swimOutTransitionCoroutine != null)
			{
				swimOutTransitionCoroutine.KillCoroutine();
				swimOutTransitionCoroutine = null;
			}

			if(doneCoroutine != null)
			{
				doneCoroutine.KillCoroutine();
				doneCoroutine = null;
			}
		}

		private void LateUpdate()
		{
			// While the game is paused, neither the dunk check nor the turning runs.
			if(!CYVATRAGame.Paused)
			{
				if(state == State.Falling)
				{
					// She counts as dunked once buoyancy reports at least 0.6 submerged, for
					// example 0.6 but not 0.55.
					if(buoyancy.submerged >= 0.6f)
					{
						SetState(State.Dunked);
					}
				}
				else if(state == State.Leaving)
				{
					// Turns her toward her direction of travel by a fraction of 1 × deltaTime per
					// frame, about 1.7% of the remaining angle at 60 fps.
					cachedRigidbody.MoveRotation(Quaternion.Slerp(cachedRigidbody.rotation, Quaternion.LookRotation(cachedRigidbody.velocity, Vector3.up), 1.0f * Time.deltaTime));
				}
			}
		}

		private void SetState(State s)
		{
			state = s;
			switch(state)
			{
				case State.Falling:
					cachedGameObject.SetLayer(fallingLayer, true);
					Destroy(floor);
					// Unparenting detaches her from the tank, so she falls independently of it.
					cachedTransform.parent = null;
					elbeRo.General.ELBEROTools.SetActive(headHappy, false);
					elbeRo.General.ELBEROTools.SetActive(headSurprise, true);
					GetComponent<Animation>().CrossFade("audience_girl_fall", 0.1f);
				break;
				case State.Dunked:
					GetComponent<Animation>().CrossFade("audience_girl_swim_idle", 0.5f);
					elbeRo.General.ELBEROTools.SetActive(hairDry, false);
					elbeRo.General.ELBEROTools.SetActive(headSurprise, false);
					elbeRo.General.ELBEROTools.SetActive(hairWet, true);
					elbeRo.General.ELBEROTools.SetActive(headHappy, true);
					body.GetComponent<Renderer>().sharedMaterial = this.wetMaterial;
					
					swimOutTransitionCoroutine = elbeRo.General.Coroutine.Create(WaitAndStartLeaving(), true);
					
					elbeRo.Audio.AudioManager.Play("splash");
				break;
				case State.Suspence:
					GetComponent<Animation>().CrossFade("audience_girl_wave", 0.125f);
					buoyancy.enabled = true;
					elbeRo.Audio.AudioManager.Play("success");
					elbeRo.Audio.AudioManager.Play("touchball");
				break;
				case State.Leaving:
					GetComponent<Animation>().CrossFade("audience_girl_swim", 1.0f);
					cachedRigidbody.GetComponent<ConstantForce>().force = leaveforce;
					
					StopFollow();
					
					// Completion of the objective is scheduled only from Leaving, after donewait.
					doneCoroutine = elbeRo.General.Coroutine.Create(Done(), true);
				break;
				case State.Waiting:
					GetComponent<Animation>().CrossFade("audience_girl_sit_idle", 1.0f);
					break;
			}
		}

		private void StartFollow()
		{
			if(Camera.main != null)
			{
				var followPan = FollowPanCYVATRA.main;
				if(followPan)
				{
					followPan.SetTarget(gameObject.transform, true);
					followPan.forcedZoom = 1.75f;
				}

				// Input is disabled only when a main camera exists. StopFollow re-enables it only
				// outside the ShowCenter camera state.
				Dolphin.Instance.Controls.InputEnabled = false;
				
				MovieBars.FadeIn(false);
			}
		}

		private void StopFollow()
		{
			var followPan = FollowPanCYVATRA.main;
			if(followPan != null && followPan.State != FollowPanCYVATRA.CameraState.ShowCenter)
			{
				followPan.SetTarget(Dolphin.Instance.cachedTransform, false);
				followPan.forcedZoom = 1.0f;

				Dolphin.Instance.Controls.InputEnabled = true;
			}

			MovieBars.FadeOut();
		}

		private IEnumerator WaitAndStartFalling()
		{
			yield return new WaitForSeconds(fallwait);
			
			SetState(State.Falling);
		}

		private IEnumerator WaitAndStartLeaving()
		{
			yield return new WaitForSeconds(swimwait);
			
			SetState(State.Leaving);
		}
		
		private IEnumerator Done()
		{
			yield return new WaitForSeconds(donewait);

			if(Objective)
			{
				Objective.SetCompleted(Dolphin.Instance);
			}
		}

		/// <summary>
		/// StartFollow runs before Suspence, and the fall is scheduled fallwait seconds later. With
		/// the defaults, she falls at 0.5 s, swims off 1.5 s after being dunked, and completes 3 s
		/// after that.
		/// </summary>
		public void StartDrop()
		{
			StartFollow();

			SetState(State.Suspence);

			fallingTransitionCoroutine = elbeRo.General.Coroutine.Create(WaitAndStartFalling(), true);
		}

		#endregion

		private enum State
		{
			Waiting,
			Suspence,
			Falling,
			Dunked,
			Leaving
		}
	}
}
