using UnityEngine;

namespace elbeRo.General
{
	public static class ELBEROTools
	{
		/// <summary>
		/// Null-safe SetActive that only touches the object when its state changes.
		/// </summary>
		public static void SetActive(GameObject go, bool active)
		{
			if(go && go.activeSelf != active)
			{
				go.SetActive(active);
			}
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if(obj)
			{
				Object.DestroyImmediate(obj, allowDestroyingAssets);
			}
		}
	}
}
