/*
 * Draws a two-point LineRenderer line from this object's position plus a fixed offset to a target
 * transform. It is set in Awake and again every LateUpdate, so it follows both ends after they
 * have moved that frame.
 */
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
    [AddComponentMenu("CYVATRA/Show/WeightBalanceString")]
    [RequireComponent(typeof(LineRenderer))]
    public sealed class WeightBalanceString : CachedMonoBehaviour
    {
        #region Inspector exposed fields
        [SerializeField] private Transform stringTarget;
        [SerializeField] private Vector3 stringStartOffset;
        #endregion
        #region Non-inspector fields
        private LineRenderer lineRenderer;
        #endregion
        #region Standard MonoBehaviour methods
        protected override void Awake()
        {
            base.Awake();
            
            Vector3 stringStartPos = cachedTransform.position;
            stringStartPos = stringStartPos + stringStartOffset;
            lineRenderer = GetComponent<LineRenderer>();
            // Point 0 is the offset start and point 1 the target, the same order LateUpdate
            // rewrites.
            lineRenderer.SetPosition(0, stringStartPos);
            lineRenderer.SetPosition(1, stringTarget.position);
        }

        private void LateUpdate()
        {
            Vector3 stringStartPos = cachedTransform.position;
            stringStartPos = stringStartPos + stringStartOffset;
            lineRenderer.SetPosition(0, stringStartPos);
            lineRenderer.SetPosition(1, stringTarget.position);
        }
        #endregion
    }
}
