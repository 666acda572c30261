using System;
using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// The board of a gesture trickset: shows one shape at a time and times how long drawing takes.
	/// When a shape is drawn the board tells its listeners; when no next shape was spawned for it,
	/// the board's objective is completed.
	/// </summary>
	public class GestureBoard : CachedMonoBehaviour
	{
		public event Action OnFinishedGesture;
		public event Action OnFinishedInput;
		public event Action OnObjectiveCompleted;

		/// <summary>The shape being drawn, or null.</summary>
		public Gesture CurrentShape { get; private set; }

		/// <summary>Seconds since the first shape was spawned, until the objective is completed.</summary>
		public float ExpiredTime { get; private set; }

		private bool running;

		public void SpawnGesture(Gesture gesture, Action<object> onComplete)
		{
			CurrentShape = gesture;
			running = true;
			if (onComplete != null) onComplete(gesture);
		}

		/// <summary>
		/// The player has drawn the current shape.
		/// </summary>
		public void FinishGesture()
		{
			Gesture drawn = CurrentShape;
			if (drawn == null) return;

			if (OnFinishedInput != null) OnFinishedInput();
			if (OnFinishedGesture != null) OnFinishedGesture();

			if (CurrentShape == drawn)
			{
				CurrentShape = null;
				running = false;
				// The board's objective (on this object) completes as when the tutorial sends it.
				SendMessage("CompleteObjective", SendMessageOptions.DontRequireReceiver);
				if (OnObjectiveCompleted != null) OnObjectiveCompleted();
			}
		}

		private void Update()
		{
			if (running) ExpiredTime += Time.deltaTime;
		}
	}
}
