/*
 * Draws a line each frame from this object's hinge anchor, or from its position when it has no
 * hinge, to lineTarget. In Awake the far end is placed 100 units straight up, and it stays there
 * when no lineTarget is set. A LineRenderer with at least two positions must be on the same
 * object.
 */
using elbeRo.Extensions;
using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	[AddComponentMenu("CYVATRA/Show/BallConnection")]
	public sealed class BallConnection : elbeRo.General.CachedMonoBehaviour
	{
		[SerializeField]
		private Transform lineTarget;

		private LineRenderer lineRenderer;
		private HingeJoint cachedJoint;
		
		protected override void Awake()
		{
			base.Awake();
			
			lineRenderer = GetComponent<LineRenderer>();
			cachedJoint = GetComponent<HingeJoint>();
			
			lineRenderer.SetPosition(1, cachedTransform.position + Vector3.up * 100f);
		}
		
		/// <summary>
		/// Runs after physics and animation have moved the objects, so the line matches their final
		/// positions for the frame.
		/// </summary>
		private void LateUpdate()
		{
			Vector3 startPos = cachedJoint ? cachedTransform.TransformPoint(cachedJoint.anchor) : cachedTransform.position;
			lineRenderer.SetPosition(0, startPos);

			if (lineTarget) {
				lineRenderer.SetPosition(1, lineTarget.position);
			}
		}
	}
}
