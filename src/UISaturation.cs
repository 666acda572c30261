using UnityEngine;

/// <summary>
/// Greys out the widget on its object: Saturation 1 shows the widget's own colour, 0 its grey
/// (its luminance), values between blend the two. The widget's own colour is taken the first
/// time the saturation is set.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UISaturation : MonoBehaviour
{
	[SerializeField]
	private float saturation = 1f;

	private UIWidget widget;
	private Color originalColor;

	public float Saturation
	{
		get { return saturation; }
		set
		{
			saturation = Mathf.Clamp01(value);
			Apply();
		}
	}

	private void Apply()
	{
		if (!widget)
		{
			widget = GetComponent<UIWidget>();
			if (!widget)
			{
				return;
			}
			originalColor = widget.color;
		}

		float grey = originalColor.r * 0.299f + originalColor.g * 0.587f + originalColor.b * 0.114f;
		Color c = Color.Lerp(new Color(grey, grey, grey, originalColor.a), originalColor, saturation);
		c.a = widget.color.a;
		widget.color = c;
	}
}
