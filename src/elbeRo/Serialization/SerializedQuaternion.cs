/*
 * Keeps a quaternion's x, y, z and w as public fields for serialization. The implicit conversions
 * copy the components both ways as they are, with no normalizing.
 */
using System;
using UnityEngine;

namespace elbeRo.Serialization
{
	/// <summary>
	/// A Quaternion as plain serializable data.
	/// </summary>
	[Serializable]
	public struct SerializedQuaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public SerializedQuaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static implicit operator Quaternion(SerializedQuaternion q)
		{
			return new Quaternion(q.x, q.y, q.z, q.w);
		}

		public static implicit operator SerializedQuaternion(Quaternion q)
		{
			return new SerializedQuaternion(q.x, q.y, q.z, q.w);
		}
	}
}
