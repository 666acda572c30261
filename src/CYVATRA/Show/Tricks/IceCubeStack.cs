/*
 * Parent of a swinging chain of IceCubes, with its pivot at its own x and the configured world y.
 * Once the spawn scale tween is done, or at Start if there is none, each cube measures its radius
 * and the topmost child is chosen. A line is then drawn from the pivot to that top cube.
 * CheckStack, called by a cube that is hit, detaches every child below that height and hides the
 * line when the top cube is the one hit.
 */
using UnityEngine;

namespace CYVATRA.Show.Tricks {
    public sealed class IceCubeStack : elbeRo.General.CachedMonoBehaviour {

        /// <summary>
        /// This is a world-space y, not an offset from the stack.
        /// </summary>
        [SerializeField]
        private float pivotY = 100;
        /// <summary>
        /// This is the full arc in degrees; each cube swings half of it to either side.
        /// </summary>
        [SerializeField]
        private float maxAngle = 60;
        [SerializeField]
        private float swingSpeed = 1f;
        [System.NonSerialized]
        private float pivotX;

        private LineRenderer lineRenderer;
        private Transform topCube;
        [System.NonSerialized]
        public ObstacleEffectTweenScale tweenEffect;

        public float SwingSpeed {
            get { return swingSpeed; }
        }

        public float PivotX {
            get { return pivotX; }
            private set { pivotX = value; }
        }
        public float MaxAngle
        {
            get { return maxAngle; }
        }

        public float PivotY
        {
            get { return pivotY; }
        }

        void Start() {
            lineRenderer = GetComponent<LineRenderer>();
            // The line starts at pivot height, straight above the stack's position at Start.
            lineRenderer.SetPosition(0, new Vector3(transform.position.x, PivotY, transform.position.z));
            tweenEffect = transform.GetComponent<ObstacleEffectTweenScale>();
            lineRenderer.enabled = false;

            if (tweenEffect && tweenEffect.IsTweening) {
                tweenEffect.OnTweenComplete += HandleTweenComplete;
            }
            else {
                HandleTweenComplete();
            }
        }

        void Update() {
            if (!CYVATRAGame.Paused && topCube)
                lineRenderer.SetPosition(1, new Vector3(topCube.position.x, topCube.position.y, topCube.position.z));
        }

        public void CheckStack(float y) {
            // Exact equality holds because the hit cube passes its own position.y, read in the
            // same frame as topCube.
            if (topCube != null && topCube.position.y == y) {
                lineRenderer.enabled = false;
            }
            for (int i = 0; i < transform.childCount; i++) {
                Transform child = transform.GetChild(i);
                // Every child below the hit height must carry an IceCube, because the lookup is
                // used unchecked.
                if (child.position.y < y) {
                    child.GetComponent<IceCube>().DetachFromStack();
                }
            }
        }

        private void HandleTweenComplete()  //if the effect is done, look for tops and set positionvalues.
        {
            if (tweenEffect) {
                tweenEffect.OnTweenComplete -= HandleTweenComplete;
            }
            // The pivot x is captured only now, after the scale tween, so cubes swing around the
            // settled position.
            PivotX = transform.position.x;

            for (int i = 0; i < transform.childCount; i++) {
                Transform child = transform.GetChild(i);
                if (child.GetComponent<IceCube>() != null) {
                    child.GetComponent<IceCube>().OnStackTweenComplete();
                }
                // The highest child becomes topCube, which anchors the line's lower end.
                if (topCube == null || child.position.y > topCube.position.y) {
                    topCube = child;
                }
            }
            lineRenderer.SetPosition(1, new Vector3(topCube.position.x, topCube.position.y, topCube.position.z));
            lineRenderer.enabled = true;
        }
    }
}
