using UnityEngine;

namespace elbeRo.Extensions
{
	public static class VectorExtension
	{
		/// <summary>
		/// A new array of the points moved by the matrix (e.g. a transform's localToWorldMatrix).
		/// </summary>
		public static Vector3[] Transform(this Vector3[] points, Matrix4x4 matrix)
		{
			var result = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				result[i] = matrix.MultiplyPoint(points[i]);
			}
			return result;
		}

		/// <summary>
		/// The screen point of a world position, as seen by the camera drawing the given layer (the
		/// main camera when none does); the position itself when there is no camera.
		/// </summary>
		public static Vector3 WorldToScreenPoint(this Vector3 worldPosition, int layer)
		{
			Camera camera = NGUITools.FindCameraForLayer(layer);
			if (camera == null) camera = Camera.main;
			return camera != null ? camera.WorldToScreenPoint(worldPosition) : worldPosition;
		}

		/// <summary>
		/// The centre of the object's collider bounds, or its position when it has no collider.
		/// </summary>
		public static Vector3 GetWorldCenter(this GameObject gameObject)
		{
			Collider collider = gameObject.GetComponent<Collider>();
			return collider != null ? collider.bounds.center : gameObject.transform.position;
		}
	}
}
