/*
 * Spins the shape about its world z axis at speed degrees per second, halting while the game is
 * paused or while the camera uses look-at without Restrict.
 */
using elbeRo.General;
using CYVATRA.Game;
using UnityEngine;

namespace CYVATRA.Show
{
	public sealed class RotatingIceShape : CachedMonoBehaviour
	{
		[SerializeField]
		private float speed;

		private void Update()
		{
			if (!CYVATRAGame.Paused && (FollowPanCYVATRA.main.Restrict || !FollowPanCYVATRA.main.useLookAt))
			{
				Vector3 eulerAngles = base.transform.eulerAngles;
				eulerAngles.z += Time.deltaTime * speed;
				base.transform.eulerAngles = eulerAngles;
			}
		}
	}
}
