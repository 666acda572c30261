using System.Collections.Generic;
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// The objectives of one trickset runtime. It is completed when every objective is completed
	/// (or when the developer console says so); the audience time is the time it took, less the
	/// time bonuses and the time the game was paused.
	/// </summary>
	public class ObjectiveCollection
	{
		private readonly List<Objective> objectives = new List<Objective>();

		private float startTime;

		private float? completedTime;

		private float? pausedTime;

		private float audienceTimeBonus;

		private bool forcedCompleted;

		public float TimeBonus { get; set; }

		public List<Objective> Objectives { get { return objectives; } }

		public bool IsCompleted
		{
			get
			{
				if (!forcedCompleted)
				{
					for (int i = 0; i < objectives.Count; i++)
					{
						if (objectives[i] && !objectives[i].IsCompleted)
						{
							return false;
						}
					}
				}
				if (completedTime == null)
				{
					completedTime = Time.time;
				}
				return true;
			}
			set
			{
				forcedCompleted = value;
				if (value)
				{
					for (int i = 0; i < objectives.Count; i++)
					{
						if (objectives[i] && objectives[i].IsActive)
						{
							objectives[i].CompleteObjective();
						}
					}
				}
			}
		}

		public void AddObjectives(List<Objective> list)
		{
			if (list == null) return;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] && !objectives.Contains(list[i]))
				{
					objectives.Add(list[i]);
				}
			}
		}

		public void Activate(float audienceTimeBonus)
		{
			this.audienceTimeBonus = audienceTimeBonus;
			startTime = Time.time;
			completedTime = null;
			for (int i = 0; i < objectives.Count; i++)
			{
				if (objectives[i])
				{
					objectives[i].Activate();
				}
			}
			EventSystem.Instance.AddListener<GamePauseEvent>(HandleGamePauseEvent);
		}

		/// <summary>
		/// The clock stops while the game is paused, until the trickset is completed.
		/// </summary>
		private void HandleGamePauseEvent(GamePauseEvent @event)
		{
			if (completedTime != null)
			{
				EventSystem.Instance.RemoveListener<GamePauseEvent>(HandleGamePauseEvent);
			}
			else if (@event.Paused)
			{
				pausedTime = Time.time;
			}
			else if (pausedTime != null)
			{
				startTime += Time.time - pausedTime.Value;
				pausedTime = null;
			}
		}

		/// <summary>
		/// Seconds taken for the trickset, less its time bonus and, when asked, without the level's
		/// audience time bonus.
		/// </summary>
		public float GetAudienceTime(bool ignoreAudienceTimeBonus)
		{
			float end = completedTime ?? Time.time;
			float time = end - startTime - TimeBonus;
			if (!ignoreAudienceTimeBonus)
			{
				time -= audienceTimeBonus;
			}
			return Mathf.Max(0f, time);
		}
	}
}
