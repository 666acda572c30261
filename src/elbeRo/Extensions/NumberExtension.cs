using System.Globalization;

namespace elbeRo.Extensions
{
	public static class NumberExtension
	{
		/// <summary>
		/// The number with the culture's group separators (current culture when none is given).
		/// </summary>
		public static string IntToStringCulture(this int value, CultureInfo culture = null)
		{
			return value.ToString("N0", culture ?? CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The remainder that is never negative: -1.Mod(4) is 3.
		/// </summary>
		public static int Mod(this int value, int modulus)
		{
			int result = value % modulus;
			return result < 0 ? result + modulus : result;
		}
	}
}
