/*
 * Each frame, compares the finger ids reported by InputHelper with a static list of Swipe objects.
 * A swipe whose finger is gone is removed and reported as ended, a new finger starts a swipe, and
 * a finger that moved updates its swipe's position. The list is static, so every instance shares
 * it, and Reset clears it without raising end events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Singleton;

namespace CYVATRA.Tutorial
{
	/// <summary>
	/// One finger's swipe: where it is now, and when it started.
	/// </summary>
	public class Swipe
	{
		public int FingerId { get; private set; }

		public Vector2 StartPosition { get; private set; }

		public Vector2 Position { get; set; }

		public float StartTime { get; private set; }

		/// <summary>
		/// Counted from the creation time of the swipe with Time.time, so it keeps growing while
		/// the finger stays still.
		/// </summary>
		public float Duration { get { return Time.time - StartTime; } }

		public Swipe(int fingerId, Vector2 position)
		{
			FingerId = fingerId;
			StartPosition = position;
			Position = position;
			StartTime = Time.time;
		}
	}

	/// <summary>
	/// Tracks the swipes of the fingers on the screen (from InputHelper) and reports their start,
	/// moves and end.
	/// </summary>
	public class SwipeManager : MonoBehaviourSingleton<SwipeManager>
	{
		private static readonly List<Swipe> swipes = new List<Swipe>();

		public event Action<Swipe> OnSwipeStart;

		public event Action<Swipe> OnSwipeUpdate;

		public event Action<Swipe> OnSwipeEnd;

		public static List<Swipe> Swipes { get { return swipes; } }

		public static Swipe GetSwipe(int fingerId)
		{
			return swipes.Find((s) => s.FingerId == fingerId);
		}

		public static void Reset()
		{
			swipes.Clear();
		}

		protected virtual void Update()
		{
			List<int> fingers = new List<int>(InputHelper.FingerIds);
			// Walks backwards so RemoveAt doesn't skip an entry; each swipe is removed before
			// OnSwipeEnd runs.
			for (int i = swipes.Count - 1; i >= 0; i--)
			{
				Swipe swipe = swipes[i];
				if (!fingers.Contains(swipe.FingerId))
				{
					swipes.RemoveAt(i);
					if (OnSwipeEnd != null) OnSwipeEnd(swipe);
				}
			}
			foreach (int fingerId in fingers)
			{
				Vector2 position = InputHelper.GetTouchLocation(fingerId);
				Swipe swipe = GetSwipe(fingerId);
				if (swipe == null)
				{
					swipe = new Swipe(fingerId, position);
					swipes.Add(swipe);
					if (OnSwipeStart != null) OnSwipeStart(swipe);
				}
				else if (swipe.Position != position)
				{
					swipe.Position = position;
					if (OnSwipeUpdate != null) OnSwipeUpdate(swipe);
				}
			}
		}
	}
}
