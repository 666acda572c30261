using UnityEngine;

namespace elbeRo.Utilities
{
	/// <summary>
	/// CameraUtility class getting all valid Information for layers and masks.
	/// </summary>
	public static class CameraUtility
	{
		/// <summary>
		/// Finds the camera for given Layer
		/// </summary>
		/// <param name="layer"></param>
		/// <returns></returns>
		public static Camera FindCameraForLayer(int layer)
		{
			// Layer must be 0 to 31; the first camera whose culling mask includes it wins, in
			// Camera.allCameras order.
			int mask = 1 << layer;

			for(int i = 0; i < Camera.allCameras.Length; i++)
			{
				Camera cam = Camera.allCameras[i];
				if((cam.cullingMask & mask) != 0)
				{
					return cam;
				}
			}

			return null;
		}
	}

}
