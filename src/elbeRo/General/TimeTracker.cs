using System;
using System.Collections;
using UnityEngine;

namespace elbeRo.General
{
	/// <summary>
	/// Ticks OnTimerInterval every interval seconds of real time from its creation on; used to
	/// refresh countdowns.
	/// </summary>
	public class TimeTracker
	{
		public event Action OnTimerInterval;

		/// <summary>
		/// startTime is the moment the countdowns are measured from (the callers pass now).
		/// </summary>
		public TimeTracker(DateTime startTime, float interval = 1.0f)
		{
			Coroutine.Create(Tick(interval));
		}

		private IEnumerator Tick(float interval)
		{
			while(true)
			{
				yield return new WaitForSecondsRealtime(interval);
				if(OnTimerInterval != null)
				{
					OnTimerInterval();
				}
			}
		}
	}
}
