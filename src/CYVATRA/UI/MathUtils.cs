using UnityEngine;

namespace CYVATRA.UI
{
	public static class MathUtils
	{
		/// <summary>
		/// The direction's angle from the x axis, in radians (-PI to PI).
		/// </summary>
		public static float GetAngle(Vector2 direction)
		{
			return Mathf.Atan2(direction.y, direction.x);
		}
	}
}
