using UnityEngine;

namespace CYVATRA.UI
{
	/// <summary>
	/// Shows a gesture shape: its points go to the line renderer on this object, when there is one.
	/// </summary>
	[AddComponentMenu("CYVATRA/UI/GestureShapeRenderer")]
	public class GestureShapeRenderer : MonoBehaviour
	{
		public GestureShape Shape { get; private set; }

		public void CreateGesture(GestureShape shape)
		{
			Shape = shape;
			LineRenderer line = GetComponent<LineRenderer>();
			if (line != null && shape != null)
			{
				line.positionCount = shape.points.Length;
				for (int i = 0; i < shape.points.Length; i++) line.SetPosition(i, shape.points[i]);
			}
		}
	}
}
