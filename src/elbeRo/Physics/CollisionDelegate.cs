using System;
using UnityEngine;
using elbeRo.General;

namespace elbeRo.Physics
{
	/// <summary>
	/// Passes this object's collision messages on as events, for collisions with objects on the
	/// target layers.
	/// </summary>
	public class CollisionDelegate : CachedMonoBehaviour
	{
		public LayerMask targetLayerMask = -1;

		public event Action<Collision> CollisionEnter;
		public event Action<Collision> CollisionExit;

		private void OnCollisionEnter(Collision collision)
		{
			Forward(CollisionEnter, collision);
		}

		private void OnCollisionExit(Collision collision)
		{
			Forward(CollisionExit, collision);
		}

		private void Forward(Action<Collision> handler, Collision collision)
		{
			if(handler != null && ((1 << collision.gameObject.layer) & targetLayerMask.value) != 0)
			{
				handler(collision);
			}
		}
	}
}
