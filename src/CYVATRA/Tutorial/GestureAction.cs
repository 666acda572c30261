/*
 * Tutorial step that draws a pooled trail for each finger while swiping and, at the end of each
 * swipe, checks the current gesture. A gesture passes when it is marked alwaysSucceed, or when all
 * its trigger objects report a start trigger with strictly increasing times in array order. A pass
 * fires the show controller's finish trigger, plays the success sound and moves to the next
 * gesture. Setting Started and ending a swipe both reset the indicators of the current gesture.
 */
using elbeRo.Input;
using elbeRo.Pooling;
using elbeRo.Audio;
using System.Collections.Generic;
using CYVATRA.Show;
using UnityEngine;

namespace CYVATRA.Tutorial
{
	/// <summary>
	/// Settings for one tutorial gesture step.
	/// </summary>
	[System.Serializable]
	public class GestureInfo
	{
		/// <summary>
		/// Indicators the swipe must hit, in this order.
		/// </summary>
		public GameObject[] triggerObjects;
		public bool alwaysSucceed;
		/// <summary>
		/// Trigger name sent to the show controller when the gesture passes.
		/// </summary>
		public string finishTrigger = "InputSuccessful";
	}

	[AddComponentMenu("CYVATRA/Playmaker/GestureAction")]
	public sealed class GestureAction : elbeRo.General.CachedMonoBehaviour
	{
		#region Fields
		public AudioClip successClip = null;
		public GestureInfo[] gestures;
		public GameObject trailPrefab;

		/// <summary>
		/// Index of the current gesture; once it passes the end of gestures, swipes only draw
		/// trails.
		/// </summary>
		private int position = 0;
		/// <summary>
		/// Trails by finger id, reused across swipes and returned to the pool on destroy.
		/// </summary>
		private Dictionary<int, GameObject> trails = new Dictionary<int, GameObject>();

		private bool startedInternal = false;
		#endregion

		#region Properties
		public bool Started
		{
			get
			{
				return startedInternal;
			}

			set
			{
				this.startedInternal = value;
				
				// Every assignment resets the current gesture's indicators, even when the value
				// does not change.
				this.PerformReset();
			}
		}
		#endregion
		
		#region Component Callbacks

		protected override void Awake()
		{
			base.Awake();
			
			// Swipes are ignored until Start sets this to true.
			this.Started = false;
		}

		void Start()
		{
			if(SwipeManager.Instance)
			{
				SwipeManager.Instance.OnSwipeStart += OnSwipeStart;
				SwipeManager.Instance.OnSwipeEnd += OnSwipeEnd;
				SwipeManager.Instance.OnSwipeUpdate += OnSwipeUpdate;
				this.position = 0;            
			}

			this.Started = true;
		}

		void OnDisable()
		{
			if(SwipeManager.Instance)
			{
				SwipeManager.Instance.OnSwipeEnd -= OnSwipeEnd;
				SwipeManager.Instance.OnSwipeUpdate -= OnSwipeUpdate;
				SwipeManager.Instance.OnSwipeStart -= OnSwipeStart;
			}
		}

		void OnDestroy()
		{
			foreach(KeyValuePair<int, GameObject> kvp in trails)
			{
				GameObjectPool.ReturnToPool(kvp.Value);
			}

			trails.Clear();
		}
		#endregion

		#region Private Functions
		GestureInfo GetCurrentGesture()
		{
			if(this.position < this.gestures.Length)
			{
				return this.gestures[this.position];
			}

			return null;
		}

		Vector3 GetWorldPosition(Vector2 screenPos)
		{
			// Depth is the camera's distance to this object, so trails are drawn at that distance
			// from the camera.
			return Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, (Camera.main.transform.position - this.cachedTransform.position).magnitude));
		}
		#endregion

		#region Event Handlers
		void OnSwipeStart(Swipe swipe)
		{
			// Input is ignored before Start and while the game is paused.
			if(Started == false || CYVATRAGame.Paused)
            {
                return;
            }

			GameObject trail = null;

            // A finger seen for the first time gets a pooled trail; a known finger reuses its
            // trail and resets the renderer so the new stroke starts fresh.
            if (this.trails.ContainsKey(swipe.FingerId) == false)
            {
                trail = GameObjectPool.Instantiate(this.trailPrefab);

                this.trails[swipe.FingerId] = trail;                
            }
            else
            {
                trail = this.trails[swipe.FingerId];
                ExtendedTrailRenderer renderer = trail.GetComponent<ExtendedTrailRenderer>();
                
                if(renderer)
                {
                    renderer.Reset();
                }
            }

            if (trail)
            {
                trail.transform.position = GetWorldPosition(swipe.Position);
            }
		}

        void OnSwipeUpdate(Swipe swipe)
		{
			if(Started == false || CYVATRAGame.Paused)
            {
                return;
            }

            if(this.trails.ContainsKey(swipe.FingerId))
            {
                this.trails[swipe.FingerId].transform.position = GetWorldPosition(swipe.Position);
            }
		}

        void OnSwipeEnd(Swipe swipe)
		{
			if(Started == false || CYVATRAGame.Paused)
            {
                return;
            }

			GestureInfo info = this.GetCurrentGesture();

			if(info != null)
			{
				TriggerIndicator triggerComponent = null;
				int count = 0;
				float lastTime = 0;

				// Counts indicators triggered at strictly later times in array order; with times
				// 1.0, 2.0 and 1.5 the count stops at 2 and the gesture fails. lastTime starts at
				// 0, so a trigger time of 0 is not counted.
				if(info.alwaysSucceed == false)
				{
					foreach(GameObject go in info.triggerObjects)
					{
						triggerComponent = go.GetComponent<TriggerIndicator>();

						if(triggerComponent.IsStartTriggered && triggerComponent.TimeStartTriggered > lastTime)
						{
							++count;
							
							lastTime = triggerComponent.TimeStartTriggered;
						}
					}
				}

				// A gesture with no trigger objects passes, since a count of 0 equals a length of
				// 0.
				if(info.alwaysSucceed || count == info.triggerObjects.Length)
				{
					ShowRuntimeManager.CurrentShowRuntime.Controller.SetTrigger(info.finishTrigger);

					AudioManager.PlayOneShot(this.successClip);

					++position;
				}
			}

			// Resets the indicators of the gesture that is now current after each swipe, so every
			// attempt starts clean.
			this.PerformReset();
		}
		#endregion

		#region Private Functions
		void PerformReset()
		{
			GestureInfo info = this.GetCurrentGesture();

			if(info != null)
			{
				foreach(GameObject go in info.triggerObjects)
				{
					TriggerIndicator triggerComponent = go.GetComponent<TriggerIndicator>();

					triggerComponent.Reset();
				}
			}

		}
		#endregion
	}
}
