using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYVATRA.Physics;
using elbeRo.Physics;
using CYVATRA.Game.Dolphin;

namespace CYVATRA.Tricks.World8
{
    /// <summary>
    /// Moves the dolphin along a spline through this tube and any tubes it points at, then launches
    /// it out along the last tube's direction.
    /// </summary>
    public class TubeAcceleration : CachedMonoBehaviour
    {
        [Header("General Settings")]

        [SerializeField]
        private List<Collider> enterTriggers;
        public List<Collider> EnterTriggers
        {
            get
            {
                return this.enterTriggers;
            }
        }
        [SerializeField]
        private List<Transform> directions;
        public List<Transform> Directions
        {
            get
            {
                return this.directions;
            }
        }

        [SerializeField]
        private LayerMask targetLayerMask;

        [SerializeField]
        List<Transform> nodesList;

        [SerializeField]
        private bool forceLastNodeAtExit = true;

        [SerializeField]
        private bool disableDolphinCollider = true;

        [SerializeField]
        private bool makeDolphinKinematic = true;

        [SerializeField]
        private bool isEntrance = true;

        [SerializeField]
        private float tubeDuration = 0.5f;

        [SerializeField]
        private float tubePieceLength = 10f;

        [SerializeField]
        private float tubeExitForce = 100f;

        [SerializeField]
        private float cooldownAfterUse = 0.5f;

        [SerializeField]
        private int maximumTubesInChain = 20;

        /// <summary>
        /// Static, so every tube shares one counter and one activation flag; only one tube ride
        /// runs at a time.
        /// </summary>
        private static int dolphinControlCounter = 0;
        private static bool canActivateTween = true;
        private static int tubeChainDepth = 0;

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < this.enterTriggers.Count; ++i)
            {
                TriggerDelegate triggerDelegateEnter = this.enterTriggers[i].gameObject.AddComponent<TriggerDelegate>();

                triggerDelegateEnter.ignoreTrigger = false;
                triggerDelegateEnter.targetLayerMask = this.targetLayerMask;
                triggerDelegateEnter.hideFlags = HideFlags.NotEditable;

                triggerDelegateEnter.TriggerEnter += HandleEnterTriggerEnter;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Enabling any tube resets the shared state for all tubes.
            dolphinControlCounter = 0;
            canActivateTween = true;
        }

        private void HandleEnterTriggerEnter(Collider thisCollider, Collider other)
        {
            if (canActivateTween && this.isEntrance)
            {
                canActivateTween = false;

                this.UpdateDolphinComponents(1);                

                // Assumes exactly two enter triggers and two directions; the trigger entered picks
                // the far end as the exit.
                Vector3 from = thisCollider == this.enterTriggers[0] ? this.enterTriggers[0].transform.position : this.enterTriggers[1].transform.position;
                Vector3 to = thisCollider == this.enterTriggers[0] ? this.enterTriggers[1].transform.position : this.enterTriggers[0].transform.position;
                Vector3 directionVector = thisCollider == this.enterTriggers[0] ? directions[1].position : directions[0].position;

                // Get dolphin's transform
                Transform dolphinTransform = other.transform;

                // Build the tween configuration
                GoTweenConfig tweenConfig = new GoTweenConfig();

                List<Vector3> pathPoints = new List<Vector3>()
                {
                    dolphinTransform.position
                };

                Vector3 lastDirection = Vector3.zero;
                Quaternion rotation = Dolphin.Instance.transform.rotation;

                List<Vector3> pathPointsList = this.FindNextTube(pathPoints, from, to, directionVector, out lastDirection);

                // First and last points are duplicated so the spline passes through the real
                // endpoints instead of using them only as control points.
                pathPointsList.Insert(0, pathPointsList[0]);
                pathPointsList.Add(pathPointsList[pathPointsList.Count-1]);

                // Add the point list to the tween configuration as a spline path. We specify that the object being tweened should have
                // its rotation match the path direction
                GoSpline spline = new GoSpline(pathPointsList, false);

                tweenConfig.positionPath(spline, false, GoLookAtType.NextPathNode);					

				// when the tween completes we forcibly add a force to the dolphin so that it exits the water
				tweenConfig.onComplete((t) =>
				{ 
					this.UpdateDolphinComponents(-1);

					// VelocityChange ignores mass, so the exit speed is direction times
					// tubeExitForce.
					Dolphin.Instance.GetComponent<Rigidbody>().AddForce((lastDirection)*this.tubeExitForce, ForceMode.VelocityChange);

                    Dolphin.Instance.Controls.lookRotation = Quaternion.LookRotation(lastDirection, Vector3.up);

                    // Tubes stay locked for cooldownAfterUse seconds after exit so the dolphin
                    // does not re-enter at once.
                    Coroutine.Create(this.WaitAndEnableTube(), true, null);
				});

                spline.buildPath();                 

                // scale the duration of the tween on the tube length
                float duration = ((spline.pathLength/this.tubePieceLength) * this.tubeDuration);

                // Create the tween to move the object. The below code is just a macro to create a tween and
                // set all the configuration data in one call.
                Go.to(dolphinTransform, duration, tweenConfig);
            }
        }

        /// <summary>
        /// Generates a list of path nodes to tween into
        /// </summary>
        /// <returns>The next tube.</returns>
        /// <param name="pathPoints">List of path points passed in from the previous calls</param>
        /// <param name="from">"From" position of where the Dolphin enters the tube</param>
        /// <param name="to">"To" position of where the tube exits</param>
        /// <param name="directionVector">Direction of a tube</param>
        /// <param name="lastDirection">Out variable that outputs the direction of the last tube</param>
        public List<Vector3> FindNextTube(List<Vector3> pathPoints, Vector3 from, Vector3 to, Vector3 directionVector, out Vector3 lastDirection)
        {
            // Not a copy; the caller's list is extended in place and returned.
            List<Vector3> pointsList = pathPoints;

            // Adds positions from the nodes list to the path list
            List<Vector3> nodes = this.GetNodes(from, to);
            if (nodes != null)
            {
                pointsList.AddRange(nodes);
            }

            // Get direction last direction vector
            Vector3 lastDirectionVector = directionVector - to;
            Vector3 direction = lastDirectionVector.normalized;

            // Offset origin by direction
            Vector3 origin = to - (direction * 5f);

            lastDirection = direction;

            // If created tube chain is long enough, we quit.
            // We multiply by two. Tube count stands for nodes, like:
            // entry -> node -> node -> exit == 2 tubes, 4 nodes
            if (pointsList.Count >= this.maximumTubesInChain * 2 || tubeChainDepth >= this.maximumTubesInChain)
            {
                return pointsList;
            }

            // Raycast along the exit direction to see if any tube collides with this tube's direction
            RaycastHit[] hits = UnityEngine.Physics.RaycastAll(origin, direction, 100f);
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            bool nextTubeAdded = false;

            RubberBlock rubberBlock = null;
            TubeBlocker tubeBlocker = null;

            // Only the first rubber block or blocker in hit order is kept; hits are sorted by
            // distance above.
            for(int i = 0; i < hits.Length; ++i)
            {
                GameObject hit = hits[i].collider.gameObject;

                rubberBlock = hit.GetComponent<RubberBlock>();
                if(rubberBlock != null)
                {
                    break;
                }

                tubeBlocker = hit.GetComponent<TubeBlocker>();
                if (tubeBlocker != null)
                {
                    break;
                }
            }

            for(int i = 0; i < hits.Length; ++i)
            {
                GameObject hit = hits[i].collider.gameObject;

                // Get tube acceleration component, make sure it is not null and its not the same tube
                TubeAcceleration tubeAcceleration = hit.GetComponentInParent<TubeAcceleration>();
                if (tubeAcceleration != null && tubeAcceleration != this)
                {
                    if (rubberBlock != null)
                    {
                        float distanceToRubberBlock = Vector3.Distance(
                            this.transform.position,    // Distance from this tube..
                            rubberBlock.transform.position); // To the rubber block.

                        float distanceToNextTube = Vector3.Distance(
                            this.transform.position,    // Distance from this tube..
                            tubeAcceleration.transform.position); // To the next tube.
    
                        // A rubber block nearer than the next tube sends the dolphin back along
                        // the whole path, reversed.
                        if (distanceToRubberBlock < distanceToNextTube)
                        {
                            // Add points in reverse order, so the path goes back the way it came
                            List<Vector3> temporaryNodes = new List<Vector3>();

                            for (int j = pointsList.Count - 1; j > -1; --j)
                            {
                                temporaryNodes.Add(pointsList[j]);
                            }

                            pointsList.AddRange(temporaryNodes);

                            Vector3 lastTubeDirection = pointsList[pointsList.Count - 1] - pointsList[pointsList.Count - 2];
                            // Reversing ends on the starting point repeated, so both last points
                            // are the same and this difference is zero.
                            lastDirection = lastTubeDirection.normalized; 

                            return pointsList;
                        }
                    }

                    if (tubeBlocker != null)
                    {
                        float distanceToTubeBlocker = Vector3.Distance(
                            this.transform.position,    // Distance from this tube..
                            tubeBlocker.transform.position); // To the tube blocker.

                        float distanceToNextTube = Vector3.Distance(
                            this.transform.position,    // Distance from this tube..
                            tubeAcceleration.transform.position); // To the next tube.

                        // A nearer blocker ends the chain here, without forcing the exit node.
                        if (distanceToTubeBlocker < distanceToNextTube)
                        {
                            return pointsList;
                        }
                    }

                    Vector3 newFrom, newTo, newDirectionVector;
                    // Uses this tube's position to decide which end of the next tube is its
                    // entrance.
                    tubeAcceleration.GetFromAndToPoints(this.cachedTransform.position, out newFrom, out newTo, out newDirectionVector);
                    tubeChainDepth++;
                    try
                    {
                        pointsList = tubeAcceleration.FindNextTube(pointsList, newFrom, newTo, newDirectionVector, out lastDirection);
                    }
                    finally
                    {
                        tubeChainDepth--;
                    }
                    nextTubeAdded = true;
                    // Only the first matching tube in hit order is chained.
                    break;
                }
            }

            // Since last node has to be added before a "parent" is searched for,
            // It has to be removed and replaced with a new one!
            if (!nextTubeAdded && forceLastNodeAtExit)
            {
                pointsList.RemoveAt(pointsList.Count - 1);
                pointsList.Add(to);
            }                

            return pointsList;
        }

        /// <summary>
        /// Outputs the entry and exit points of this tube, as seen from a reference point
        /// </summary>
        /// <param name="referencePoint">The position of the previous tube</param>
        /// <param name="from">From variable</param>
        /// <param name="to">To variable</param>
        /// <param name="directionVector">Direction of the tube</param>
        public void GetFromAndToPoints(Vector3 referencePoint, out Vector3 from, out Vector3 to, out Vector3 directionVector)
        {
            float from1Distance = Vector3.Distance(referencePoint, this.enterTriggers[0].transform.position);
            float from2Distance = Vector3.Distance(referencePoint, this.enterTriggers[1].transform.position);

            // The end closer to the reference point is the entrance; ties pick the second trigger.
            if (from1Distance < from2Distance)
            {
                from = this.enterTriggers[0].transform.position;
                to = this.enterTriggers[1].transform.position;
                directionVector = this.directions[1].position;
            }
            else
            {
                from = this.enterTriggers[1].transform.position;
                to = this.enterTriggers[0].transform.position;
                directionVector = this.directions[0].position;
            }
        }

        private IEnumerator WaitAndEnableTube()
        {
            yield return new WaitForSeconds(this.cooldownAfterUse);
            canActivateTween = true;
        }

        private void UpdateDolphinComponents(int add)
        {
            dolphinControlCounter += add;

            // Unbalanced exits are clamped to zero and logged rather than left negative.
            if (dolphinControlCounter < 0)
            {
                Debug.LogError("[TUBE] - Counter must not be less than zero.");
                dolphinControlCounter = 0;
            }

            // True only when no tube holds the dolphin, restoring its normal physics and controls.
            bool addValue = dolphinControlCounter == 0 ? true : false;

            // Turn the dolphin's collider into a trigger while in a tube
            if (disableDolphinCollider)
            {
                Dolphin.Instance.GetComponent<Collider>().isTrigger = !addValue;
            }

            // Make the dolphin's rigidbody kinematic while in a tube
            if (this.makeDolphinKinematic)
            {
                Dolphin.Instance.GetComponent<Rigidbody>().isKinematic = !addValue;
            }

            // Disable dolphin's buoyancy object
            Dolphin.Instance.Buoyancy.enabled = addValue;

            // Disable dolphin's rotation
            Dolphin.Instance.Controls.UpdateRotation = addValue;

            // reset dolphin submerged state
            Dolphin.Instance.GetComponent<Buoyancy>().submerged = 0;
        }

        /// <summary>
        /// Creates a list of transforms from from-to tube ends and returns a list of Vector3 positions
        /// </summary>
        /// <returns>The nodes.</returns>
        /// <param name="from">Tube from</param>
        /// <param name="to">Tube to</param>
        private List<Vector3> GetNodes(Vector3 from, Vector3 to)
        {
            if (this.nodesList != null && this.nodesList.Count > 0)
            {
                List<Vector3> result = new List<Vector3>();

                // Check which end is closer to the first node to decide the order of the nodes
                float fromDistance = Vector3.Distance(from, nodesList[0].position);
                float toDistance = Vector3.Distance(to, nodesList[0].position);

                // Nodes are stored in one order; they are reversed when the exit end is nearer the
                // first node.
                if (fromDistance < toDistance)
                {
                    for (int i = 0; i < this.nodesList.Count; ++i)
                    {
                        result.Add(this.nodesList[i].position);
                    }
                }
                else
                {
                    for (int i = this.nodesList.Count - 1; i > -1; --i)
                    {
                        result.Add(this.nodesList[i].position);
                    }
                }

                return result;
            }

            // Null, not an empty list, when no nodes are set; callers must check.
            return null;
        }
    }
}
