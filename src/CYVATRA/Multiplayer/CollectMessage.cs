/*
 * Animates one pooled collect icon along a curved path between two world points, then hands itself
 * back to the pool. DropOut spawns the effect at the start point and builds a five-point spline
 * whose middle point is pushed sideways off the straight line. It then tweens the image along that
 * spline. When the tween completes, it plays the end sound, runs the caller's callback and returns
 * the object. OnReturnedToPool restores the image position captured in Awake and full alpha, so a
 * reused instance starts from the same pose.
 */
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Audio;
using elbeRo.General;
using elbeRo.Pooling;
using System;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
	[AddComponentMenu("CYVATRA/Multiplayer/UI: Collect Message")]
	public sealed class CollectMessage : CachedMonoBehaviour
	{
		[VerifyNotNull]
		[SerializeField]
		private UISprite image;

		[VerifyNotNull]
		[SerializeField]
		private GameObject effect;

		private Vector3 initialImagePosition;

		[SerializeField]
		private MinMaxFloat amplitude = new MinMaxFloat(-0.25f, 0.25f);

		[SerializeField]
		private MinMaxFloat centerOffsetRange = new MinMaxFloat(0.25f, 0.75f);

		[SerializeField]
		private float pathTime = 1f;

		[SerializeField]
		private GoEaseType pathEaseType = GoEaseType.QuadIn;

		protected override void Awake()
		{
			base.Awake();
			this.initialImagePosition = this.image.transform.localPosition;
		}

		public void DropOut(Vector3 from, Vector3 to, AudioObject collectSound = null, AudioObject endSound = null, Action onCompleted = null)
		{
			GameObjectPool.Instantiate(this.effect, this.cachedTransform.parent, new Vector3?(from));
			this.cachedTransform.position = from;
			Vector3 direction = to - from;
			// The bend sits between 25% and 75% of the way along. The axis is the direction turned
			// 90 degrees in the XY plane. Example: from (0,0) to (2,0) gives axis (0,1), so the
			// middle point lies up to 0.25 above or below the line.
			Vector3 centerPoint = from + direction * this.centerOffsetRange.RandomRange();
			Vector3 axis = new Vector3(-direction.y, direction.x, 0f).normalized;
			GoSpline goSpline = new GoSpline(new Vector3[]
			{
				from,
				from,
				centerPoint + axis * this.amplitude.RandomRange(),
				to,
				to
			});
			Go.to(this.image.transform, this.pathTime, new GoTweenConfig().positionPath(goSpline, false).setEaseType(this.pathEaseType).onComplete(delegate(AbstractGoTween t)
			{
				if (endSound)
				{
					AudioManager.Play(endSound, null);
				}
				if (onCompleted != null)
				{
					onCompleted();
				}
				GameObjectPool.ReturnToPool(this.cachedGameObject);
			}));
			if (collectSound)
			{
				AudioManager.Play(collectSound, null);
			}
		}

		private void OnReturnedToPool()
		{
			Go.killAllTweensWithTarget(this.image.transform);
			Go.killAllTweensWithTarget(this.image);
			this.image.transform.localPosition = this.initialImagePosition;
			this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, 1f);
		}
	}
}
