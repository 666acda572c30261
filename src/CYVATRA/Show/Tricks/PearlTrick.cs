/*
 * Moves a crab object along a chain of paths, advancing a 0–1 progress value each frame at a
 * fraction of the dolphin's maximum speed. Start defers activating the first path until any
 * running tween-in finishes, and Update does nothing while no path nodes exist. On every path but
 * the last, reaching progress 1 loads the next path. On the last path, progress wraps around, and
 * the escape trigger makes the crab choose a direction away from the dolphin. Entering the collect
 * trigger completes the objective and freezes the crab.
 */
namespace CYVATRA.Show.Tricks
{
	using System.Collections.Generic;
	using elbeRo.Singleton;
	using elbeRo.General;
	using UnityEngine;
	using elbeRo.Physics;
	using CYVATRA.Game.Dolphin;

	public sealed class PearlTrick : CachedMonoBehaviour
	{
		#region Constant Variables

		[Header("General Settings")]
		[SerializeField]
		private string pathNodeName = "PathNode";
		public string PathNodeName 
		{
			get { return pathNodeName; }
		}
		#endregion

		#region Inspector set Variables

		[SerializeField]
		private LayerMask targetLayerMask;

		[SerializeField]
		private float speedRatio = 0.5f;
		
		[SerializeField]
		private GameObject crab;
		
		[SerializeField]
		private Collider escapeTrigger;
		
		[SerializeField]
		private Collider collectTrigger;
		
		[SerializeField]
		private Objective objective;
		
		[SerializeField]
		private iTweenPath path;
		
		[SerializeField]
		private ObstacleEffectTweenScale tweenEffect;
		
		[SerializeField]
		private List<GameObject> paths;
		
		[Header("Movement Settings")]
		[SerializeField]
		private float startingProgress;
		
		[SerializeField]
		private float changeDirectionCooldownDuration = 0.1f;

		[SerializeField]
		private float movementDecelDuration = 0.5f;
		#endregion

		#region Non-Inspector set Variables

		private Vector3[] pathNodes;
		
		private float changeDirectionCooldownTime = 0f;
		
		private float movementDecelTime = 0f;

		private bool directionChangeisCoolingDown = false;
		
		private bool movementIsCoolingDown = false;
		
		private float progress;

		private bool evading = false;
		
		private bool reversed;

		private bool isCompleted = false;

		private int activePath;
		private bool isLastPath = false;
		#endregion

		protected override void Awake()
		{
			base.Awake();
			if(this.path != null)
			   this.path.pathName = string.Empty + GetInstanceID() + Random.Range(0, 999999999);
			if(this.escapeTrigger != null)
			{
				// The escape trigger drives evasion: enter starts it, stay re-checks the direction
				// every physics step, and exit stops it so that deceleration takes over.
				elbeRo.Physics.TriggerDelegate triggerDelegate = this.escapeTrigger.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = this.targetLayerMask;
				triggerDelegate.hideFlags = HideFlags.HideInInspector;
				
				triggerDelegate.TriggerEnter += this.HandleEscapeTriggerEnter;
				triggerDelegate.TriggerExit += this.HandleEscapeTriggerExit;
				triggerDelegate.TriggerStay += this.HandleEscapeTriggerStay;
			}
			
			if(this.collectTrigger != null)
			{
				elbeRo.Physics.TriggerDelegate triggerDelegate = this.collectTrigger.gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = this.targetLayerMask;
				triggerDelegate.hideFlags = HideFlags.HideInInspector;
	
				triggerDelegate.TriggerEnter += this.HandleCollectTriggerEnter;
			}
		}

		public void Start()
		{
			// While the tween effect is still scaling in, path activation waits for its completion
			// event. Until then pathNodes stays null and Update returns early.
			if(this.tweenEffect != null && this.tweenEffect.IsTweening)
			{
				this.tweenEffect.OnTweenComplete += this.ActivateStartingPath;
			}
			else
			{
				this.ActivateStartingPath();
			}
		}
		
		public void Update()
		{
			if (CYVATRAGame.Paused || this.pathNodes == null)
			{
				return;
			}
			
			this.UpdateDirectionChangeCooldown();
			this.UpdateCrabPosition();
		}

		private void HandleEscapeTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			this.evading = true;
			this.CheckEscapePath();
		}

		private void HandleEscapeTriggerStay(Collider thisCollider, Collider otherCollider)
		{
			this.CheckEscapePath();
		}

		private void HandleEscapeTriggerExit(Collider thisCollider, Collider otherCollider)
		{
			this.evading = false;
		}
		
		private void HandleCollectTriggerEnter(Collider thisCollider, Collider otherCollider)
		{
			this.HandleCaught();
		}
		
		private void CreatePathNodes(GameObject newPath)
		{
			// Collects the world positions of every transform in the hierarchy whose name matches,
			// the root included, in GetComponentsInChildren order. The old nodes are cleared
			// first, so a path with no matching children gives an empty array, not null.
			this.path.nodes.Clear();
			Transform[] children = newPath.GetComponentsInChildren<Transform>();
			
			foreach(var child in children)
			{
				if(child.name == this.pathNodeName)
				{
					this.path.nodes.Add(child.position);
				}
			}
			this.pathNodes = path.nodes.ToArray();
		}


		private void HandleCaught()
		{
			// Setting this flag stops UpdatePositionOnPath from moving the crab again. The
			// objective is credited to the dolphin singleton, whichever collider entered.
			this.isCompleted = true;
			this.objective.SetCompleted(MonoBehaviourSingleton<Dolphin>.Instance);
		}

		private void CheckEscapePath()
		{
			if(this.pathNodes != null)
			{
				// Samples the path 0.1 ahead of and 0.1 behind the crab and compares the dolphin's
				// distance to each point. Only on the last path does the result choose a
				// direction: if the dolphin is nearer the forward point, the reverse route is
				// taken.
				float forwardProgress = this.GetTargetProgress(false);
				float backwardProgress = this.GetTargetProgress(true);
				float forwardPathDist = Mathf.Abs(Vector3.Distance(MonoBehaviourSingleton<Dolphin>.Instance.gameObject.transform.position, iTween.PointOnPath(this.pathNodes, forwardProgress)));
				float backwardPathDist = Mathf.Abs(Vector3.Distance(MonoBehaviourSingleton<Dolphin>.Instance.gameObject.transform.position, iTween.PointOnPath(this.pathNodes, backwardProgress)));
				
				if (this.isLastPath)
				{
					this.CheckDirectionChange(forwardPathDist < backwardPathDist);
				}
			}
		}
		
		private float GetTargetProgress(bool isReversed)
		{
			float targetProgress;
			
			if (!isReversed)
			{
				targetProgress = this.progress + 0.1f;
			}
			else
			{
				targetProgress = this.progress - 0.1f;
			}
			
			// Wraps the result back into range once. Forward from 0.95 gives 1.05, which becomes
			// 0.05. Backward from 0.05 gives -0.05, which becomes 0.95.
			if (isReversed)
			{
				return targetProgress < 0 ? targetProgress + 1f : targetProgress;
			}
			else
			{
				return targetProgress > 1 ? targetProgress - 1f : targetProgress;
			}
		}

		private void CheckDirectionChange(bool takeReverseRoute)
		{
			var isDirectionChanging = takeReverseRoute != this.reversed;
			
			// A new direction is accepted only when no cooldown is running. Accepting one starts
			// the cooldown, so the crab cannot flip again right away.
			if (isDirectionChanging && !this.directionChangeisCoolingDown)
			{
				this.reversed = takeReverseRoute;

				this.directionChangeisCoolingDown = true;
			}
		}
		
		private void UpdateDirectionChangeCooldown()
		{
			if (this.directionChangeisCoolingDown)
			{
				this.changeDirectionCooldownTime += Time.deltaTime;
				
				// With a duration of 0.1, the cooldown clears on the first frame where more than
				// 0.1 seconds have built up.
				if (this.changeDirectionCooldownTime > this.changeDirectionCooldownDuration)
				{
					this.directionChangeisCoolingDown = false;
					this.changeDirectionCooldownTime = 0.0f;
				}
			}
		}

		private void UpdateCrabPosition()
		{
			var pathPercentage = this.CalculatePathPercentage();
			
			if (this.evading)
			{
				this.UpdateEvasionMovement(pathPercentage);
			}
			else if (this.movementDecelTime < this.movementDecelDuration)
			{
				this.UpdateDecelerationMovement(pathPercentage);
			}

			if (this.isLastPath)
			{
				this.ClampProgress();
			}
			else
			{
				this.CheckPathChange();
			}
			
			this.UpdatePositionOnPath();
		}

		private float CalculatePathPercentage()
		{
			float pathLength = iTween.PathLength(this.pathNodes);
			float pathSpeed = MonoBehaviourSingleton<Dolphin>.Instance.Controls.MaxSpeed * this.speedRatio;
			// Converts speed into progress per frame. With max speed 10 and ratio 0.5, the speed
			// is 5 units per second. On a path 50 long that is 0.1 per second, or 0.002 at a delta
			// time of 0.02.
			return pathSpeed / pathLength * Time.deltaTime;
		}

		private void UpdateEvasionMovement(float pathPercent)
		{
			if (this.directionChangeisCoolingDown)
			{
				// The direction flag has just flipped, so these signs keep the crab moving the old
				// way while the factor falls from 1 to 0. With a duration of 0.1 and 0.05 elapsed,
				// the crab moves at half a step.
				var dirChangeSpeed = 1f - this.changeDirectionCooldownTime / this.changeDirectionCooldownDuration;
				
				if (this.reversed)
				{
					this.progress += pathPercent * dirChangeSpeed;
				}
				else
				{
					this.progress -= pathPercent * dirChangeSpeed;
				}
			}
			else
			{
				if (this.reversed)
				{
					this.progress -= pathPercent;
				}
				else
				{
					this.progress += pathPercent;
				}

				this.movementDecelTime = 0f;
			}
		}

		private void UpdateDecelerationMovement(float pathPercent)
		{
			this.movementDecelTime += Time.deltaTime;
			// The factor falls linearly to zero. With a duration of 0.5 and 0.25 elapsed, the crab
			// moves half a step.
			var moveDecelSpeed = 1f - this.movementDecelTime / this.movementDecelDuration;
			
			if (this.reversed)
			{
				this.progress -= pathPercent * moveDecelSpeed;
			}
			else
			{
				this.progress += pathPercent * moveDecelSpeed;
			}
		}

		private void ClampProgress()
		{
			// Wraps once so that the last path loops: 1.0 becomes 0 and 0 becomes 1.
			if (this.progress >= 1.0f)
			{
				this.progress -= 1.0f;
			}
			else if (this.progress <= 0.0f)
			{
				this.progress += 1.0f;
			}
		}
		
		private void ActivatePathAtIndex(int index)
		{
			// An out-of-range index is ignored, which leaves the current path and progress in
			// place. A valid index restarts at startingProgress.
			if (index >= 0 && index < this.paths.Count)
			{
				this.activePath = index;
				
				this.isLastPath = index == this.paths.Count - 1;
				
				this.progress = this.startingProgress;
				
				this.CreatePathNodes(this.paths[index]);
			}
		}
		
		private void ActivateStartingPath()
		{
			if (this.tweenEffect != null)
			{
				this.tweenEffect.OnTweenComplete -= this.ActivateStartingPath;
			}

			this.ActivatePathAtIndex(0);
		}
		
		private void CheckPathChange()
		{
			if (this.progress >= 1.0f)
			{
				// The index is incremented before the call. The last path never reaches here,
				// because isLastPath routes it to ClampProgress instead.
				this.ActivatePathAtIndex(++this.activePath);
			}
			else
			{
				// On a non-last path, progress is held within 0–1, so moving backwards stops at
				// the path's start.
				this.progress = Mathf.Clamp01(this.progress);
			}
		}
		
		private void UpdatePositionOnPath()
		{
			if (this.pathNodes != null && !this.isCompleted)
			{
				iTween.PutOnPath(this.crab, this.pathNodes, this.progress);
			}
		}
	}
}
