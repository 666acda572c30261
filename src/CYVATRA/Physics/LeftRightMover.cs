/*
 * Moves the object along x at a constant speed, reversing whenever its local x leaves the minX to
 * maxX range, and draws that range in the editor.
 */
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Physics
{
	[AddComponentMenu("EvdaTia/Physics/LeftRightMover")]
	public sealed class LeftRightMover : CachedMonoBehaviour
	{
		[SerializeField] private Vector3 speedVector = Vector3.zero;
		[SerializeField] private float maxX = 0f;
		[SerializeField] private float minX = 0f;
		/// <summary>
		/// Remembers the last direction set, so the speed flips once per crossing rather than on
		/// every frame the object stays past a bound. Starting as Right, only passing maxX can
		/// cause the first flip.
		/// </summary>
		private LeftRightState leftRightState = LeftRightState.Right;
		private enum LeftRightState { Left, Right }

		void Update()
		{
			Vector3 pos = cachedTransform.localPosition;
			if (pos.x > maxX)
			{
				if (leftRightState != LeftRightState.Left)
				{
					speedVector.x *= -1;
					leftRightState = LeftRightState.Left;
				}
			}
			else if (cachedTransform.localPosition.x < minX)
			{
				if (leftRightState != LeftRightState.Right)
				{
					speedVector.x *= -1;
					leftRightState = LeftRightState.Right;
				}
			}
			cachedTransform.Translate(speedVector * Time.deltaTime);
		}

		void OnDrawGizmosSelected()
		{
			Color oldCol = Gizmos.color;
			Gizmos.color = Color.white;
			// Subtracting the current local x along the right axis finds the local x = 0 point, so
			// the line spans minX to maxX.
			Vector3 origin = transform.position - (transform.right * transform.localPosition.x);
			Vector3 minPoint = origin + (transform.right * minX);
			Vector3 maxPoint = origin + (transform.right * maxX);
			Gizmos.DrawLine(minPoint, maxPoint);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(minPoint, 0.2f);
			Gizmos.DrawSphere(maxPoint, 0.2f);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere((minPoint + maxPoint) / 2, 0.2f);
			Gizmos.color = oldCol;
		}
	}
}
