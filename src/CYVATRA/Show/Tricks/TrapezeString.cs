/*
 * Draws a LineRenderer from this object to lineTarget, updated in LateUpdate so it uses the
 * positions set after Update has moved things.
 */
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
    [RequireComponent(typeof(LineRenderer))]
    [AddComponentMenu("CYVATRA/Show/TrapezeString")]
    public class TrapezeString : CachedMonoBehaviour
    {
        [SerializeField]
        private Transform lineTarget;

        protected LineRenderer lineRenderer;

        protected override void Awake()
        {
            base.Awake();

            lineRenderer = GetComponent<LineRenderer>();
            lineRenderer.SetPosition(0, cachedTransform.position);
            // Without lineTarget the end stays at this point, 100 units above where the object was
            // in Awake, while the start keeps following.
            lineRenderer.SetPosition(1, cachedTransform.position + Vector3.up * 100);
        }

        protected virtual void LateUpdate()
        {
            lineRenderer.SetPosition(0, cachedTransform.position);
            if(lineTarget)
            {
                lineRenderer.SetPosition(1, lineTarget.position);
            }
        }
    }
}
