/*
 * Builds a GoTween that animates a CanvasGroup's alpha to the configured value over the base
 * transition's time. It uses the CanvasGroup assigned in the inspector, or the one on the same
 * GameObject if none is assigned.
 */
using UnityEngine;
using elbeRo.UI.Transition;

namespace elbeRo.UI.UGUI.Transitions
{
	[AddComponentMenu("elbeRo/UI/UGUI/Transitions/Transition: CanvasGroup Alpha")]
	public class CanvasGroupAlphaTransition : AbstractTransition
	{
		[SerializeField]
		[Range(0.0f, 1.0f)]
		private float alpha;

		[SerializeField]
		private CanvasGroup canvasGroup;

		private CanvasGroup CanvasGroup
		{
			get
			{
				if( canvasGroup == null )
				{
					canvasGroup = GetComponent<CanvasGroup>();
				}

				return canvasGroup;
			}
		}

		protected override GoTween CreateTween()
		{
			GoTween canvasGroupTween = new GoTween(CanvasGroup, time, CreateConfig());
			// The property is named as a string, so it must match CanvasGroup's alpha member
			// exactly.
			canvasGroupTween.addTweenProperty(new FloatTweenProperty("alpha", alpha));

			return canvasGroupTween;
		}
	}
}
