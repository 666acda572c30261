using System;
using UnityEngine;

namespace elbeRo.Serialization
{
	/// <summary>
	/// A Vector2 as plain serializable data.
	/// </summary>
	[Serializable]
	public struct SerializedVector2
	{
		public float x;
		public float y;

		public SerializedVector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(SerializedVector2 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator SerializedVector2(Vector2 v)
		{
			return new SerializedVector2(v.x, v.y);
		}

		/// <summary>
		/// Keeps x and y; z is dropped.
		/// </summary>
		public static implicit operator SerializedVector2(Vector3 v)
		{
			return new SerializedVector2(v.x, v.y);
		}
	}
}
