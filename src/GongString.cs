/*
 * Keeps a two-point line stretched between two anchor transforms. It sets the points in Awake so
 * the first frame is right, then again in each LateUpdate, after the frame's other movement.
 */
using UnityEngine;

[AddComponentMenu("CYVATRA/Show/GongString")]
[RequireComponent(typeof(LineRenderer))]
public sealed class GongString : CachedMonoBehaviour
{
	[SerializeField]
	private LineRenderer lineRenderer;
	
	[SerializeField]
	private Transform firstAnchorPoint;

	[SerializeField]
	private Transform secondAnchorPoint;
	
	protected override void Awake()
	{
		base.Awake();
		
		if (lineRenderer != null)
		{
			// Both anchors must be assigned whenever lineRenderer is.
			lineRenderer.SetPosition(0, firstAnchorPoint.position);
			lineRenderer.SetPosition(1, secondAnchorPoint.position);
		}
	}

	private void LateUpdate()
	{
		if (lineRenderer != null)
		{
			lineRenderer.SetPosition(0, firstAnchorPoint.position);
			lineRenderer.SetPosition(1, secondAnchorPoint.position);
		}
	}
}
