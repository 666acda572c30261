using UnityEngine;

namespace CYVATRA.UI
{
	/// <summary>
	/// A shape to trace, as its points in drawing order (local space of the renderer).
	/// </summary>
	public abstract class GestureShape
	{
		public Vector3[] points = new Vector3[0];
	}

	/// <summary>
	/// A closed circle of the given radius, drawn from the top, in the given number of segments.
	/// </summary>
	public class GestureShapeCircle : GestureShape
	{
		public GestureShapeCircle(int segments, float radius)
		{
			points = new Vector3[segments + 1];
			for (int i = 0; i <= segments; i++)
			{
				float angle = Mathf.PI * 2f * i / segments;
				points[i] = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f) * radius;
			}
		}
	}
}
