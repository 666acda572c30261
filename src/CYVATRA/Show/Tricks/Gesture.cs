using UnityEngine;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// A shape the player draws in a gesture (GMG) trickset: its points in the board's local space,
	/// in drawing order.
	/// </summary>
	public class Gesture : ScriptableObject
	{
		public Vector3[] points = new Vector3[0];
	}
}
