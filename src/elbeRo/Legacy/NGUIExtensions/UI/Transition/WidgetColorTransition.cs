using UnityEngine;

namespace elbeRo.Legacy.NGUIExtensions.UI.Transition
{
	/// <summary>
	/// Tweens an NGUI widget's colour to the given one, or with onlyAlpha only its alpha (the
	/// widget's RGB as it is when the tween is built).
	/// </summary>
	[AddComponentMenu("elbeRo/UI/Transitions/Transition: Widget Color")]
	public class WidgetColorTransition : AbstractWidgetTransition
	{
		[SerializeField]
		private bool onlyAlpha;

		[SerializeField]
		private Color color = Color.white;

		[SerializeField]
		[Range(0.0f, 1.0f)]
		private float alpha;

		[SerializeField]
		private UIWidget widget;

		private UIWidget Widget
		{
			get
			{
				if (!widget)
				{
					widget = GetComponent<UIWidget>();
				}
				return widget;
			}
		}

		protected override GoTween CreateTween()
		{
			Color target = color;
			if (onlyAlpha)
			{
				target = Widget.color;
				target.a = alpha;
			}

			GoTween colorTween = new GoTween(Widget, time, CreateConfig());
			colorTween.addTweenProperty(new ColorTweenProperty("color", target));
			return colorTween;
		}
	}
}
