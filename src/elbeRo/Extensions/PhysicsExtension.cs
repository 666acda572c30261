using UnityEngine;

namespace elbeRo.Extensions
{
	public static class PhysicsExtension
	{
		/// <summary>
		/// Of the hits, the one nearest to the ray's origin.
		/// </summary>
		public static RaycastHit ClosestHit(this RaycastHit[] hits)
		{
			RaycastHit closest = hits[0];
			for(int i = 1; i < hits.Length; i++)
			{
				if(hits[i].distance < closest.distance)
				{
					closest = hits[i];
				}
			}
			return closest;
		}
	}
}
