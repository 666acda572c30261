using System;

namespace elbeRo.Utilities
{
	public static class TimeSpanUtility
	{
		/// <summary>
		/// A [TimeSpan] field holds seconds.
		/// </summary>
		public static TimeSpan ToTimeSpan(this float seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}
	}
}
