using UnityEngine;

namespace CYVATRA.Show.Tricks
{
    /// <summary>
    /// draws a string from this object straight upwards
    /// </summary>
	// ncrunch: no coverage start
    [AddComponentMenu("CYVATRA/Show/TorchHangingString")]
    [RequireComponent(typeof (LineRenderer))]
    public sealed class TorchHangingString : TrapezeString//ncrunch: no coverage
    {
        public TorchHangingString()
        {
        }

		protected override void LateUpdate()
        {
            // Overrides the base LateUpdate entirely; the string runs from this object to 100
            // units straight up.
            lineRenderer.SetPosition(0, this.cachedTransform.position);
            // end point lies straight above this object
            lineRenderer.SetPosition(1, new Vector3(cachedTransform.position.x,cachedTransform.position.y + 100, cachedTransform.position.z));
        }
    }
}
