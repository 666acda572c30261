using UnityEngine;

namespace elbeRo.Physics
{
	public static class LayerMaskExtension
	{
		/// <summary>
		/// Whether the mask includes the layer (0 to 31).
		/// </summary>
		public static bool ContainsLayer(this LayerMask mask, int layer)
		{
			return (mask.value & (1 << layer)) != 0;
		}
	}
}
