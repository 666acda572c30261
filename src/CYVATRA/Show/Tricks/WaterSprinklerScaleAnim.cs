/*
 * Pulses this object forever between its own scale and a y scale of maxScale, each leg lasting
 * scaleTime; e.g. 2 seconds to stretch to 4 and 2 seconds back.
 */
using UnityEngine;

using elbeRo;
using elbeRo.General;
using elbeRo.Input;
using elbeRo.Physics;

namespace CYVATRA.Show.Tricks
{
	public sealed class WaterSprinklerScaleAnim : CachedMonoBehaviour
	{
		[SerializeField]
		private GoEaseType easeType;
		
		[SerializeField]
		private float maxScale = 4.0f;
		
		[SerializeField]
		private float scaleTime = 2.0f;

		private void Start()
		{
			var config = new GoTweenConfig();
			config.setEaseType(easeType);
			config.scale(new Vector3(1, maxScale, 1));
			config.setIterations(-1, GoLoopType.PingPong);

			var tween = GetComponentInParent<ObstacleEffectTweenScale>();
			if (tween)
			{
				// Waits out the parent's scale-in tween before the pulsing starts.
				config.setDelay(tween.Time);
			}

			Go.to(cachedTransform, scaleTime, config);
		}
	}
}
