using UnityEngine;

using elbeRo.General;
using elbeRo.EventSystems.Events;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// Torch hanging movie objective.
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/TorchHangingMovingObjective")]
	public sealed class TorchHangingMovingObjective : CachedMonoBehaviour
	{
		[SerializeField]
		GameObject movingTorchPrefab;
	
		[SerializeField]
		AnimationClip movementAnimation;
	
		// how many torches should be instantiated
		[SerializeField]
		int torchAmount;
	
		// only use a certain factor of the whole length of the animation
		// how much of the movement should be covered?
		// e.g. movementAnimation is 10 seconds long and torchTrailLength is set to 0.3 then the trail is 3 seconds long
		[SerializeField]
		float torchTrailLength = 1;
	
		//ncrunch : no coverage start
		// since this is just a movement and needs no external data or script call
		// initialize instantly
		protected override void Awake()
		{
			// how long is the start length between each of the torch instantiations?
			// this determines how much space is between one torch to forward one
			float startTime = 0;
		
			// the length between this point is determind by the amount of torchtrails, the length of the animation 
			// and the factor of trail length
			float time = (movementAnimation.length * torchTrailLength)/ torchAmount;
		
			// Clips must be valid here even without a prefab, since the length is read above.
			if (movingTorchPrefab != null)
			{
				// Torches are spread evenly, e.g. a 10 s clip, factor 0.3 and 3 torches give
				// offsets 0, 1 and 2 seconds.
				for (int i = 0; i < torchAmount; i++)
				{
					// instantiate torch gameobject
					GameObject torch = 	(GameObject)GameObject.Instantiate(movingTorchPrefab);
								// set parent to this game object
					torch.transform.parent = this.transform;
					// reset position to parent
					torch.transform.localPosition = Vector3.zero;
					// there are movement animations stored with the individual name movement
					torch.GetComponent<Animation>().AddClip(movementAnimation, "movement");
					// set time offset
					torch.GetComponent<Animation>()["movement"].time = startTime;

					// play movement
					torch.GetComponent<Animation>().Play("movement");

					// increase startTime by the previously determined added lengths  
					startTime += time;
				}
			}
		}

		// when the game is paused, stop all torchmovements
		public void OnEnable()
		{
			// Listening only while enabled keeps the subscription paired with OnDisable.
			elbeRo.Singleton.AbstractSingleton<elbeRo.EventSystems.EventSystem>.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
		}

		public void OnDisable()
		{
			elbeRo.Singleton.AbstractSingleton<elbeRo.EventSystems.EventSystem>.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
		}
	
		/// <summary>
		/// Handles the game pause event.
		/// sets the animation speed of all children to zero do or works from 0 (pause) to 1 (play)
		/// </summary>
		/// <param name="ev">Ev.</param>
		private void HandleGamePauseEvent (GamePauseEvent ev)
		{
			if (ev.Paused)
			{
				// Every child Animation must own a "movement" state, or this lookup fails.
				Animation[] animations = GetComponentsInChildren<Animation>();

				foreach (Animation currentAnimation in animations)
				{
					currentAnimation["movement"].speed = 0.0f;
				}
			}
			else
			{
				Animation[] animations = GetComponentsInChildren<Animation>();

				foreach (Animation currentAnimation in animations)
				{
					currentAnimation["movement"].speed = 1.0f;
				}
			}
		}
		//ncrunch: no coverage end
	}
}
