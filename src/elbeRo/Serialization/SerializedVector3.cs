/*
 * Keeps a vector's x, y and z as public fields for serialization. The implicit conversions copy
 * all three components both ways, so either type assigns directly.
 */
using System;
using UnityEngine;

namespace elbeRo.Serialization
{
	/// <summary>
	/// A Vector3 as plain serializable data.
	/// </summary>
	[Serializable]
	public struct SerializedVector3
	{
		public float x;
		public float y;
		public float z;

		public SerializedVector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static implicit operator Vector3(SerializedVector3 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}

		public static implicit operator SerializedVector3(Vector3 v)
		{
			return new SerializedVector3(v.x, v.y, v.z);
		}
	}
}
