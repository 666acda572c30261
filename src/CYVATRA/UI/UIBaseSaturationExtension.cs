/*
 * Sets the saturation of every UIWidget under a GameObject, inactive ones included. It adds a
 * UISaturation component to any widget that lacks one, so later calls reuse the existing
 * components.
 */
using UnityEngine;

namespace CYVATRA.UI
{
	/// <summary>
	/// UIBase saturation extension.
	/// </summary>
	public static class UIBaseSaturationExtension
	{
		public static void SetSaturation(this GameObject go, float saturation)
		{
			UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);

			foreach (UIWidget widget in widgets)
			{
				UISaturation saturationColor = widget.GetComponent<UISaturation>();
				
				if (saturationColor == null)
				{
					saturationColor = widget.cachedGameObject.AddComponent<UISaturation>();
				}
				
				saturationColor.Saturation = saturation;
			}
		}
	}
}
