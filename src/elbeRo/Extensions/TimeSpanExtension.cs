using System;

namespace elbeRo.Extensions
{
	public static class TimeSpanExtension
	{
		/// <summary>
		/// Only the units needed: with format "D" as a clock ("4:05", "1:02:03", "2:01:02:03"),
		/// otherwise in words ("4m 5s", "1h 2m", "2d 1h").
		/// </summary>
		public static string ToDynamicTimeString(this TimeSpan time, string format = "D")
		{
			if(time < TimeSpan.Zero)
			{
				time = TimeSpan.Zero;
			}
			if(format == "D")
			{
				if(time.Days > 0)
				{
					return string.Format("{0}:{1:00}:{2:00}:{3:00}", time.Days, time.Hours, time.Minutes, time.Seconds);
				}
				if(time.Hours > 0)
				{
					return string.Format("{0}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
				}
				return string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
			}
			if(time.Days > 0)
			{
				return string.Format("{0}d {1}h", time.Days, time.Hours);
			}
			if(time.Hours > 0)
			{
				return string.Format("{0}h {1}m", time.Hours, time.Minutes);
			}
			return string.Format("{0}m {1}s", time.Minutes, time.Seconds);
		}

		/// <summary>
		/// Days (when there are any) and a clock: "2d 01:02:03" or "01:02:03".
		/// </summary>
		public static string ToDayTimeString(this TimeSpan time)
		{
			if(time < TimeSpan.Zero)
			{
				time = TimeSpan.Zero;
			}
			string clock = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
			return time.Days > 0 ? time.Days + "d " + clock : clock;
		}
	}
}
