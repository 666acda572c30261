using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// Pulls rigidbodies within its radius towards itself (no physics is simulated here; the
	/// force is only applied to the bodies it is given).
	/// </summary>
	public class PhysicsAttractor : CachedMonoBehaviour
	{
		public float radius = 5f;

		public float strength = 10f;

		/// <summary>
		/// The object being pulled each physics step (e.g. the ball in the hole), or none.
		/// </summary>
		public GameObject Target { get; set; }

		private void FixedUpdate()
		{
			if (Target)
			{
				Attract(Target.GetComponent<Rigidbody>());
			}
		}

		public void Attract(Rigidbody body)
		{
			if (body)
			{
				Vector3 difference = cachedTransform.position - body.position;
				if (difference.sqrMagnitude <= radius * radius)
				{
					body.AddForce(difference.normalized * strength, ForceMode.Acceleration);
				}
			}
		}
	}

	/// <summary>
	/// Message helpers.
	/// </summary>
	public static class MessageUtils
	{
		/// <summary>
		/// Sends the message to the object and all its children.
		/// </summary>
		public static void BroadcastMessage(GameObject target, string methodName, SendMessageOptions options)
		{
			if (target)
			{
				target.BroadcastMessage(methodName, options);
			}
		}
	}
}
