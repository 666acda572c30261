using UnityEngine;

namespace elbeRo.Extensions
{
	/// <summary>
	/// Colour blending of vertex colours; every channel, alpha included, is clamped to 0..255.
	/// </summary>
	public static class ColorExtension
	{
		public static Color32 Add(this Color32 a, Color32 b)
		{
			return new Color32(Clamp(a.r + b.r), Clamp(a.g + b.g), Clamp(a.b + b.b), Clamp(a.a + b.a));
		}

		public static Color32 Subtract(this Color32 a, Color32 b)
		{
			return new Color32(Clamp(a.r - b.r), Clamp(a.g - b.g), Clamp(a.b - b.b), Clamp(a.a - b.a));
		}

		/// <summary>
		/// b laid over a by b's alpha.
		/// </summary>
		public static Color32 Blend(this Color32 a, Color32 b)
		{
			float t = b.a / 255.0f;
			return new Color32(Clamp(a.r + (b.r - a.r) * t), Clamp(a.g + (b.g - a.g) * t), Clamp(a.b + (b.b - a.b) * t), a.a);
		}

		public static Color32 Multiply(this Color32 a, Color32 b)
		{
			return new Color32(Clamp(a.r * b.r / 255), Clamp(a.g * b.g / 255), Clamp(a.b * b.b / 255), Clamp(a.a * b.a / 255));
		}

		private static byte Clamp(float value)
		{
			return (byte)Mathf.Clamp(Mathf.RoundToInt(value), 0, 255);
		}
	}
}
