using elbeRo.General;
using System;
using System.Collections;
using UnityEngine;

namespace elbeRo.Utilities
{
	/// <summary>
	/// CounterUtility implements a counter that counts from a to b with a customizable speed value and delegate that is called whenever the counter updates itself.
	/// </summary>
	public static class CounterUtility
	{
		public static elbeRo.General.Coroutine StartCountUp(int value, int target, float speed, float delay = 0.0f, Action<int> onUpdate = null, Action onStart = null, Action onComplete = null)
		{
			return elbeRo.General.Coroutine.Create(StartIntCountUpInternal(value, target, speed, delay, onUpdate, onStart, onComplete));
		}

        public static elbeRo.General.Coroutine StartFloatCountUp(float value, float target, float speed, float delay = 0.0f, Action<float> onUpdate = null, Action onStart = null, Action onComplete = null)
		{
			return elbeRo.General.Coroutine.Create(StartFloatCountInternal(value, target, speed, delay, onUpdate, onStart, onComplete));
		}


        /// <summary>
		/// Starts counting from the current score to the target score.
		/// </summary>
		/// <param name="value">The value to start with.</param>
		/// <param name="target">Target value.</param>
		/// <param name="time">The time it should take in seconds when starting to count.</param>
		public static elbeRo.General.Coroutine StartCountUpTime(int value, int target, float time, float delay = 0.0f, Action<int> onUpdate = null, Action onStart = null, Action onComplete = null)
        {
            // Example: 0 to 200 in 2 seconds gives speed 100 per second. A time of 0 yields
            // infinite speed, or NaN when value equals target.
            float speed = Mathf.Abs(target - value) / time;

            return elbeRo.General.Coroutine.Create(StartIntCountUpInternal(value, target, speed, delay, onUpdate, onStart, onComplete));
        }
		
        /// <summary>
		/// Starts counting from the current score to the target score.
		/// </summary>
		/// <param name="value">The value to start with.</param>
		/// <param name="target">Target value.</param>
		/// <param name="time">The time it should take in seconds when starting to count.</param>
        public static elbeRo.General.Coroutine StartFloatCountUpByTime(float value, float target, float time, float delay = 0.0f, Action<float> onUpdate = null, Action onStart = null, Action onComplete = null)
        {
            float speed = Mathf.Abs(target - value) / time;

            return elbeRo.General.Coroutine.Create(StartFloatCountInternal(value, target, speed, delay, onUpdate, onStart, onComplete));
        }


		/// <summary>
		/// Counts down as well as up, since Lerp works in either direction.
		/// </summary>
		static IEnumerator StartIntCountUpInternal(int value, int target, float speed, float delay = 0.0f, Action<int> onUpdate = null, Action onStart = null, Action onComplete = null)
		{
			// Delay uses scaled time while the count uses unscaled time, so a paused game
			// (timeScale 0) stalls the delay but not the count.
			yield return new WaitForSeconds(delay);

			if(onStart != null)
			{
				onStart();
			}
			
			float originalValue = value; 
			// Example: value 10, target 50, speed 20 gives 2 seconds; equal values give 0 and the
			// loop is skipped with no onUpdate call.
			float totalTime = Mathf.Abs(target - value) / speed;

			//count up to the target score
			float counter = 0.0f;
			while(counter < totalTime)
			{
				counter += Time.unscaledDeltaTime;


				// Rounding can reach the target before totalTime elapses, which the check below
				// uses to stop early.
				value = Mathf.RoundToInt(Mathf.Lerp(originalValue, target, Mathf.Clamp01(counter / totalTime)));

				if(onUpdate != null)
				{
					onUpdate(value);
				}

				//check if we reached the target, so we can exit the loop
				if(value == target)
				{
					break;
				}

				yield return null;
			}

			if(onComplete != null)
			{
				onComplete();
			}
		}
		
		
		static IEnumerator StartFloatCountInternal(float value, float target, float speed, float delay = 0.0f, Action<float> onUpdate = null, Action onStart = null, Action onComplete = null)
		{
			yield return new WaitForSeconds(delay);
			
			if(onStart != null)
			{
				onStart();
			}
			
			float originalValue = value; 
			float totalTime = Mathf.Abs(target - value) / speed;
			
			//count up to the target score
			float counter = 0.0f;
			while(counter < totalTime)
			{
				counter += Time.unscaledDeltaTime;
				
				
				// Clamp01 makes the last update land exactly on target even if the frame
				// overshoots totalTime.
				value = Mathf.Lerp(originalValue, target, Mathf.Clamp01(counter / totalTime));
				
				if(onUpdate != null)
				{
					onUpdate(value);
				}
				
				yield return null;
			}
			
			if(onComplete != null)
			{
				onComplete();
			}
		}
	}
}
