using UnityEngine;

namespace elbeRo.Legacy.NGUIExtensions.UI.Transition
{
	/// <summary>
	/// Tweens the transform's local position to the given one.
	/// </summary>
	[AddComponentMenu("elbeRo/UI/Transitions/Transition: Position")]
	public class PositionTransition : AbstractWidgetTransition
	{
		[SerializeField]
		private Vector3 position;

		[SerializeField]
		private Transform target;

		protected override GoTween CreateTween()
		{
			Transform tweened = target ? target : cachedTransform;
			return new GoTween(tweened, time, CreateConfig().localPosition(position));
		}
	}
}
