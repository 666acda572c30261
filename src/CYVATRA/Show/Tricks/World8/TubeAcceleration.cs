/*
 * Carries the object that enters a tube along a spline through that tube. It also follows any
 * chained tubes found by raycasting out of each exit, then pushes the dolphin out along the final
 * direction. FindNextTube builds the point list, recursing into the next tube and stopping at the
 * chain cap, at a nearer TubeBlocker, or at a nearer RubberBlock, which reverses the path. The
 * static flags are shared by every tube. They give one global cooldown, and a counter decides when
 * the dolphin's physics are switched off and back on.
 */
using System.Collections.Generic;
using CYVATRA.Game.Dolphin;
using elbeRo.General;
using elbeRo.Physics;
using elbeRo.Singleton;
using UnityEngine;
using System.Collections;

namespace CYVATRA.Show.Tricks.World8
{
	public class TubeAcceleration: CachedMonoBehaviour
	{
		[Header("General Settings")]
		[SerializeField] private List<Collider> enterTriggers;
		[SerializeField] private List<Transform> directions;
		[SerializeField] private LayerMask targetLayerMask;
        [SerializeField] private List<Transform> nodesList;

		/// <summary>
		/// Static, so a ride on any tube blocks every other tube until WaitAndEnableTube runs.
		/// Enabling any instance resets both the flag and the counter.
		/// </summary>
		private static bool canActivateTween = true;
		private static int dolphinControlCounter = 0;
		/// <summary>
		/// Current recursion depth of FindNextTube. The try/finally around the recursive call keeps
		/// it balanced.
		/// </summary>
		private static int tubeChainDepth = 0;

		[SerializeField] private float tubeDuration = 0.5f;
        [SerializeField] private float tubePieceLength = 10f;
        [SerializeField] private float tubeExitForce = 100.0f;
        [SerializeField] private float cooldownAfterUse = 0.5f;
        /// <summary>
        /// Caps the chain two ways: at 20 nested tubes, or at 40 path points.
        /// </summary>
        [SerializeField] private int maximumTubesInChain = 20;
        [SerializeField] private bool forceLastNodeAtExit = true;

		[SerializeField] private bool disableDolphinCollider = true;
		[SerializeField] private bool makeDolphinKinematic = true;
		/// <summary>
		/// A tube that is not an entrance never starts a ride from its own triggers, but it can
		/// still be chained through FindNextTube.
		/// </summary>
		[SerializeField] private bool isEntrance = true;

        public List<Collider> EnterTriggers { get { return enterTriggers; } }
        public List<Transform> Directions { get { return directions; } }

		protected override void Awake()
		{
			base.Awake();

			// At least two enter triggers and two direction markers are expected, because index 0
			// and index 1 are read directly.
			for(int i=0; i<enterTriggers.Count; i++)
			{
				TriggerDelegate triggerDelegate = enterTriggers[i].gameObject.AddComponent<TriggerDelegate>();
				triggerDelegate.ignoreTrigger = false;
				triggerDelegate.targetLayerMask = targetLayerMask;
				triggerDelegate.hideFlags = HideFlags.HideInInspector;
				triggerDelegate.TriggerEnter += HandleEnterTriggerEnter;
			}
        }
		
		protected override void OnEnable()
		{
			base.OnEnable();

			dolphinControlCounter = 0;
			canActivateTween = true;
		}
		
		private void HandleEnterTriggerEnter(Collider thisCollider, Collider other)
		{
			if(canActivateTween && isEntrance)
			{
				canActivateTween = false;

				// Paired with the −1 in onComplete, so the dolphin's physics stay off for the
				// whole ride.
				UpdateDolphinComponents(1);

				// Where does the tween begin and where does it end
				Vector3 from = thisCollider == enterTriggers[0] ? enterTriggers[0].transform.position : enterTriggers[1].transform.position,
						to = thisCollider == enterTriggers[0] ? enterTriggers[1].transform.position : enterTriggers[0].transform.position,
						directionVector = thisCollider == enterTriggers[0] ? directions[1].position : directions[0].position;

				// The object that entered is tweened, but exit force and rotation are applied to
				// Dolphin.Instance.
				Transform targetControlTransform = other.transform;

				// Tween path vars
				GoTweenConfig tweenConfig = new GoTweenConfig();
				// The path starts at the entering object's current position, not at the trigger
				// position.
				List<Vector3> pathPoints = new List<Vector3> { targetControlTransform.position };
				Vector3 lastDirection = Vector3.zero;

				Quaternion prevLookRotation = Dolphin.Instance.transform.rotation;

                // lastDirection ends up as the exit direction of the last tube in the chain, or
                // the reversed direction if a rubber block turned the path back.
                List<Vector3> pathTubePoints = FindNextTube(pathPoints, from, to, directionVector, out lastDirection);
				
				// Repeating the first and last points gives the spline an extra point beyond each
				// real end.
				pathTubePoints.Insert(0, pathTubePoints[0]);
				pathTubePoints.Add(pathTubePoints[pathTubePoints.Count - 1]);

                GoSpline pathTween = new GoSpline(pathTubePoints);
                tweenConfig.positionPath(pathTween, false, GoLookAtType.NextPathNode);

				tweenConfig.onComplete(delegate(AbstractGoTween t)
				{
					UpdateDolphinComponents(-1);

					// Consequences after tube ended
					Dolphin.Instance.GetComponent<Rigidbody>().AddForce(lastDirection * tubeExitForce, ForceMode.VelocityChange);

					Dolphin.Instance.Controls.LookRotation = Quaternion.LookRotation(lastDirection, Vector3.up);
					elbeRo.General.Coroutine.Create(WaitAndEnableTube());
				});
				pathTween.buildPath();

				// Duration grows with path length. For example, a 35-unit path with
				// tubePieceLength 10 and tubeDuration 0.5 lasts 1.75 s.
				float duration = (pathTween.pathLength / tubePieceLength) * tubeDuration;
				Go.to(targetControlTransform, duration, tweenConfig);
            }
		}

        // A tube tween can trigger another tube tween
        // A tube tween can trigger another tube tween that starts at the trigger of the other tube tween
        // A tube tween can reach a maximum point of a tube chain
        public List<Vector3> FindNextTube(List<Vector3> pathPoints, Vector3 from, Vector3 to, Vector3 directionVector, out Vector3 lastDirection)
        {
            // This is the caller's list, not a copy, so every AddRange and RemoveAt below changes
            // the caller's list too.
            List<Vector3> currentPathPoints = pathPoints;
            List<Vector3> nodes = GetNodes(from, to);
            if(nodes != null)
                currentPathPoints.AddRange(nodes);

            // The ray is aimed from the exit trigger toward its direction marker and starts 5
            // units behind the exit, so colliders right at the exit are hit.
            Vector3 direction = (directionVector - to).normalized;
            Vector3 from2 = to - (direction * 5f);
			lastDirection = direction;

            if(currentPathPoints.Count >= maximumTubesInChain * 2 || tubeChainDepth >= maximumTubesInChain)
                return currentPathPoints;
            
            // RaycastAll returns hits in no set order, so they are sorted nearest first.
            RaycastHit[] hits = UnityEngine.Physics.RaycastAll(from2, direction, 100.0f);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            bool otherTubeFound = false;

            // Check if part of the collided objects is a blocker or a rubber block
            RubberBlock rubberBlock = null;
            TubeBlocker tubeBlocker = null;

            // Only the nearest rubber block or blocker (hits sorted above) is kept for comparison.
            for(int i = 0; i < hits.Length; i++)
            {
                var currGameObject = hits[i].collider.gameObject;

                rubberBlock = currGameObject.GetComponent<RubberBlock>();
                if(rubberBlock != null)
                    break;

                tubeBlocker = currGameObject.GetComponent<TubeBlocker>();
                if(tubeBlocker != null)
                    break;
            }

            // Run through all pieces of path
            for(int i = 0; i < hits.Length; i++)
            {
                // Any collider under another tube counts as that tube, not only its enter
                // triggers.
                var currGameObject = hits[i].collider.gameObject;
                TubeAcceleration effect = currGameObject.GetComponentInParent<TubeAcceleration>();
                
                // Found enter trigger of another tube tween
                if(effect != null && effect != this)
                {
					if(rubberBlock != null)
                        {
                            // Calculate nearest object
                            float distR = Vector3.Distance(transform.position, rubberBlock.transform.position);
                            float distT = Vector3.Distance(transform.position, effect.transform.position);

                            if(distR < distT)
                            {
								// Reverse node direction
                                List<Vector3> tempList = new List<Vector3>();
                                // Appends the path reversed so the ride returns. [A,B,C] becomes
                                // [A,B,C,C,B,A], and the exit direction is A−B, pointing back out
                                // of the entrance.
                                for(int j = currentPathPoints.Count - 1; j >= 0; j--)
                                    tempList.Add(currentPathPoints[j]);
                                currentPathPoints.AddRange(tempList);

								Vector3 lastSegement = currentPathPoints[currentPathPoints.Count - 1] - currentPathPoints[currentPathPoints.Count - 2];

								lastDirection = lastSegement.normalized;

                                return currentPathPoints;
                            }
                        }

                    if(tubeBlocker != null)
                        {
                            // Calculate nearest object
                            float distR = Vector3.Distance(transform.position, tubeBlocker.transform.position);
                            float distT = Vector3.Distance(transform.position, effect.transform.position);

                            // A nearer blocker ends the chain here and returns before the exit
                            // node is forced.
                            if(distR < distT)
                                return currentPathPoints;
                        }

                    
                    // Determine which point of the tube is better
                    Vector3 start, end, dirVector;
                    // The next tube's entrance is whichever of its triggers is closer to this
                    // tube's position.
                    effect.GetFromAndToPoints(cachedTransform.position, out start, out end, out dirVector);

                    // Add the new tube path pieces to the list
                    tubeChainDepth++;
                    try
                    {
                        currentPathPoints = effect.FindNextTube(currentPathPoints, start, end, dirVector, out lastDirection);
                    }
                    finally
                    {
                        tubeChainDepth--;
                    }
                    // Only the first tube along the ray is followed.
                    otherTubeFound = true;

                    break;
                }
            }

            if(!otherTubeFound && forceLastNodeAtExit)
            {
                // Replace last node with position of exit trigger
                // This ensures that there is no additional path piece built out from the tubes path
                currentPathPoints.RemoveAt(currentPathPoints.Count - 1);
                currentPathPoints.Add(to);
            }

            return currentPathPoints;            
        }

		public void GetFromAndToPoints(Vector3 referencePoint, out Vector3 from, out Vector3 to, out Vector3 directionVector)
        {
            // The nearer trigger becomes the entrance. The direction marker of the far trigger
            // then gives the exit direction.
            float distTrigger1 = Vector3.Distance(referencePoint, enterTriggers[0].transform.position);
            float distTrigger2 = Vector3.Distance(referencePoint, enterTriggers[1].transform.position);

            if(distTrigger1 < distTrigger2)
            {
                from = enterTriggers[0].transform.position;
                to = enterTriggers[1].transform.position;
                directionVector = directions[1].position;
            }
            else
            {
                from = enterTriggers[1].transform.position;
                to = enterTriggers[0].transform.position;
                directionVector = directions[0].position;
            }
        }

        private IEnumerator WaitAndEnableTube()
        {
            yield return new WaitForSeconds(cooldownAfterUse);
            // Runs after the cooldown and reopens every tube, because the flag is static.
            canActivateTween = true;
        }

        private void UpdateDolphinComponents(int add)
        {
            dolphinControlCounter += add;
			// An unmatched −1 is clamped to 0 so later rides still toggle correctly.
			if(dolphinControlCounter < 0)
			{
				Debug.LogError("[TUBE] - Counter must not be less than zero.");
				dolphinControlCounter = 0;
			}
            // addValue is true only when no ride is active. While the counter is non-zero, the
            // dolphin's collider is a trigger, its body is kinematic, and buoyancy and rotation
            // updates are off.
            bool addValue = dolphinControlCounter != 0 ? false : true;

			if(disableDolphinCollider)
				Dolphin.Instance.GetComponent<Collider>().isTrigger = !addValue;

			if(makeDolphinKinematic)
            	Dolphin.Instance.GetComponent<Rigidbody>().isKinematic = !addValue;

            Dolphin.Instance.Buoyancy.enabled = addValue;
            Dolphin.Instance.Controls.UpdateRotation = addValue;

            // Runs at both the start and the end of a ride, so buoyancy resumes from zero.
            Dolphin.Instance.GetComponent<CYVATRA.Physics.Buoyancy>().submerged = 0f;
        }
        
        private List<Vector3> GetNodes(Vector3 from, Vector3 to)
        {
            if(nodesList != null && nodesList.Count > 0)
            {
                List<Vector3> points = new List<Vector3>();

                float distToEnterTrigger1 = Vector3.Distance(from, nodesList[0].position);
                float distToEnterTrigger2 = Vector3.Distance(to, nodesList[0].position);

                // Nodes run from whichever end lies nearer the entrance: listed order if node 0 is
                // closer to from, reversed otherwise.
                if(distToEnterTrigger1 < distToEnterTrigger2)
                {
                    for(int j = 0; j < nodesList.Count; j++)
                        points.Add(nodesList[j].position);
                }
                else
                {
                    for(int j = nodesList.Count - 1; j >= 0; j--)
                        points.Add(nodesList[j].position);
                }

                return points;
            }

            // A null result means there are no nodes; FindNextTube then adds nothing.
            return null;
        }
    }
}
