/*
 * Tweens a UGUI Graphic's color to a configured target over the base transition's time, or only
 * its alpha when onlyAlpha is set. If no Graphic is assigned, the one on the same GameObject is
 * used.
 */
using UnityEngine;
using UnityEngine.UI;
using elbeRo.UI.Transition;
using elbeRo.Attributes;

namespace elbeRo.UI.UGUI.Transitions
{
	[AddComponentMenu("elbeRo/UI/UGUI/Transitions/Transition: Graphic Color")]
	public class GraphicColorTransition : AbstractTransition
	{
		[SerializeField]
		private bool onlyAlpha;

		[SerializeField]
		[HideIf("onlyAlpha", true)]
		private Color color;

		[SerializeField]
		[HideIf("onlyAlpha", false)]
		[Range(0.0f, 1.0f)]
		private float alpha;

		[SerializeField]
		private Graphic graphic;

		private Graphic Graphic
		{
			get
			{
				if(!graphic)
				{
					graphic = GetComponent<Graphic>();
				}

				return graphic;
			}
		}

		protected override GoTween CreateTween()
		{
			Color graphicColor = color;

			// In alpha-only mode the RGB values are read from the graphic when the tween is
			// created, so only alpha changes. For example, white at any alpha with a setting of
			// 0.3 tweens to white at 0.3.
			if(onlyAlpha)
			{
				graphicColor = Graphic.color;
				graphicColor.a = alpha;
			}

			GoTween colorTween = new GoTween(Graphic, time, CreateConfig());
			colorTween.addTweenProperty(new ColorTweenProperty("color", graphicColor));

			return colorTween;
		}
	}
}
