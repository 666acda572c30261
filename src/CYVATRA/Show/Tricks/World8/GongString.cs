/*
 * Stretches a two-point LineRenderer between two anchor transforms. It sets the points once in
 * Awake so the first frame is correct, then again in every LateUpdate so the line follows anchors
 * after they have moved during the frame.
 */
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks.World8
{
    [AddComponentMenu("CYVATRA/Show/GongString")]
    [RequireComponent(typeof(LineRenderer))]
    public sealed class GongString: CachedMonoBehaviour
    {
        [SerializeField] private LineRenderer lineRenderer;
        [SerializeField] private Transform firstAnchorPoint;
        [SerializeField] private Transform secondAnchorPoint;

        protected override void Awake()
        {
            base.Awake();

            // RequireComponent only guarantees that a LineRenderer exists; the field must still be
            // assigned. Both anchors must be set, because they are read without a check.
            if(lineRenderer != null)
            {
                lineRenderer.SetPosition(0, firstAnchorPoint.position);
                lineRenderer.SetPosition(1, secondAnchorPoint.position);
            }
        }

        private void LateUpdate()
        {
            if(lineRenderer != null)
            {
                lineRenderer.SetPosition(0, firstAnchorPoint.position);
                lineRenderer.SetPosition(1, secondAnchorPoint.position);
            }
        }
    }
}
