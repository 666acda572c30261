/*
 * Keeps a spotlight aimed at a target plus an offset every frame, in edit mode as well, and at
 * start defaults the target to the dolphin when none is set.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.General;
using UnityEngine;

namespace CYVATRA.Show
{
	[AddComponentMenu("CYVATRA/Show/Spotlight")]
	[ExecuteInEditMode]
	public sealed class Spotlight : CachedMonoBehaviour
	{
		#region Variables
		[SerializeField]
		private Transform target;
		[SerializeField]
		private Vector3 offset;
		[VerifyNotNull]
		[SerializeField]
		private GameObject spotlight;
		#endregion
		#region Properties
		public bool LightEnabled {
			get {
				// Reads activeInHierarchy, so this is false while a parent is inactive, even right
				// after setting true.
				return spotlight.activeInHierarchy;
			}

			set {
				spotlight.SetActive(value);
			}
		}

		public Transform Target {
			get {
				return target;
			}

			set {
				target = value;
			}
		}

		public Vector3 Offset {
			get {
				return offset;
			}

			set {
				offset = value;
			}
		}
		#endregion
		#region Protected Methods
		void Start() {
			if(Target == null && Game.Dolphin.Dolphin.Instance != null) {
				Target = Game.Dolphin.Dolphin.Instance.transform;
			}
		}
		#endregion
		#region Private Methods
		void LateUpdate() {
			// Vector3.back is passed as the up direction for LookAt.
			if(Target)
				cachedTransform.LookAt(Target.position + Offset, Vector3.back);
		}
		#endregion
	}
}
