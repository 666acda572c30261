/*
 * Tweens an Image's fillAmount to the configured value between 0 and 1 over the base transition's
 * time. The Image comes from the inspector or, if none is assigned, from the same GameObject; the
 * change is only visible for Images using a filled image type.
 */
using UnityEngine;
using UnityEngine.UI;
using elbeRo.UI.Transition;

namespace elbeRo.UI.UGUI.Transitions
{
	[AddComponentMenu("elbeRo/UI/UGUI/Transitions/Transition: Image Fill Amount")]
	public class ImageFillAmountTransition : AbstractTransition
	{
		[SerializeField]
		[Range(0.0f, 1.0f)]
		private float fillAmount;

		[SerializeField]
		private Image image;

		private Image Image
		{
			get
			{
				if(!image)
				{
					image = GetComponent<Image>();
				}

				return image;
			}
		}

		protected override GoTween CreateTween()
		{
			GoTween imageFillAmountTween = new GoTween(Image, time, CreateConfig());
			imageFillAmountTween.addTweenProperty(new FloatTweenProperty("fillAmount", fillAmount));

			return imageFillAmountTween;
		}
	}
}
