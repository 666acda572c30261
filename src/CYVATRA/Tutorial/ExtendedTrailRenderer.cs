using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Tutorial
{
	/// <summary>
	/// The trail a swipe draws: a line whose width the swipe controls; emit starts and stops it.
	/// </summary>
	public class ExtendedTrailRenderer : CachedMonoBehaviour
	{
		public LineRenderer activeTrail;

		public bool emit;

		public float startWidth = 1f;

		public float endWidth = 0f;

		public void Reset()
		{
			if (activeTrail)
			{
				activeTrail.positionCount = 0;
				activeTrail.startWidth = startWidth;
				activeTrail.endWidth = endWidth;
			}
		}
	}

	/// <summary>
	/// Marks a gesture point of the tutorial: it remembers when the swipe's trail (GestureAction's, at
	/// the finger) first touched it.
	/// </summary>
	public class TriggerIndicator : CachedMonoBehaviour
	{
		public bool IsStartTriggered { get; private set; }

		public float TimeStartTriggered { get; private set; }

		protected virtual void OnTriggerEnter(Collider other)
		{
			if (!IsStartTriggered && other.GetComponentInParent<ExtendedTrailRenderer>() != null)
			{
				IsStartTriggered = true;
				TimeStartTriggered = Time.time;
			}
		}

		public void Reset()
		{
			IsStartTriggered = false;
			TimeStartTriggered = 0f;
		}
	}
}
