/*
 * Holds a float range; RandomRange picks a value within it and Clamp pulls a value into it.
 */
using System;
using UnityEngine;

namespace elbeRo.General
{
	/// <summary>
	/// Serializable float range.
	/// </summary>
	[Serializable]
	public struct MinMaxFloat
	{
		public float min;
		public float max;

		public MinMaxFloat(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		public float RandomRange()
		{
			return UnityEngine.Random.Range(min, max);
		}

		public float Clamp(float value)
		{
			// For the range 2 to 5, 7 becomes 5 and 1 becomes 2.
			return Mathf.Clamp(value, min, max);
		}
	}
}
