/*
 * Tracks one trick goal through the Inactive, Active, Completed and Failed states, and raises
 * completed, failed and finished events for listeners. Activate only moves it out of Inactive, and
 * SetCompleted and SetFailed only act while it is Active, so each activation can end once. On
 * completion the completed event fires at once, points go to the agent's player as a pooled score
 * bonus, and a coroutine finishes the objective after the completion delay. The game pause event
 * pauses and continues that wait while the component is enabled. A failure finishes the objective
 * immediately.
 */
using System;
using System.Collections;
using UnityEngine;
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.General;
using elbeRo.Localization;
using elbeRo.Pooling;
using CYVATRA.Game;
using CYVATRA.Score;

namespace CYVATRA.Show.Tricks
{
	/// <summary>
	/// One goal of a trickset (pass a ring, hit a target, collect coins ...). It is active once the
	/// trickset runtime activates it; SetCompleted awards its points to the agent's player and
	/// finishes it after the completion delay.
	/// </summary>
	[AddComponentMenu("CYVATRA/Show/Objective/Objective")]
	public class Objective : CachedMonoBehaviour
	{
		/// <summary>
		/// In this class the state only moves forward: Inactive to Active, then Active to Completed
		/// or Failed.
		/// </summary>
		public enum State
		{
			Inactive,
			Active,
			Completed,
			Failed
		}

		public event Action<Objective> onObjectiveCompleted;

		public event Action<Objective> onObjectiveFailed;

		public event Action<Objective> onObjectiveFinished;

		[SerializeField]
		protected int points = 10;

		[SerializeField]
		protected string description;

		[SerializeField]
		protected float completionDelay = 0f;

		protected State state = State.Inactive;

		/// <summary>
		/// Non-null only while the wait to finish is running; the pause handler uses it to decide
		/// whether there is anything to pause.
		/// </summary>
		protected elbeRo.General.Coroutine objectiveFinishedCoroutine;

		private int iterations;

		private int completedIterations;

		public bool IsActive { get { return state == State.Active; } }

		public bool IsCompleted { get { return state == State.Completed; } }

		public bool IsFailed { get { return state == State.Failed; } }

		/// <summary>
		/// Differs from IsCompleted during the completion delay: the state is already Completed,
		/// but this stays false until the wait ends.
		/// </summary>
		public bool IsFinished { get; private set; }

		public int Points { get { return points; } set { points = value; } }

		public string Description { get { return description; } set { description = value; } }

		/// <summary>
		/// Iterations to do (collectibles, hits ...) and how many are done.
		/// </summary>
		public int Iterations { get { return iterations; } }

		public int CompletedIterations { get { return completedIterations; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			// Registered on enable and removed on disable, so a disabled objective's pending wait
			// is neither paused nor continued.
			EventSystem.Instance.AddListener<GamePauseEvent>(HandlePauseGameEvent);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			EventSystem.Instance.RemoveListener<GamePauseEvent>(HandlePauseGameEvent);
		}

		protected virtual void HandlePauseGameEvent(GamePauseEvent @event)
		{
			if (objectiveFinishedCoroutine != null)
			{
				if (@event.Paused) objectiveFinishedCoroutine.Pause();
				else objectiveFinishedCoroutine.Continue();
			}
		}

		public virtual void Activate()
		{
			if (state == State.Inactive)
			{
				state = State.Active;
			}
		}

		public void AddIterations(int amount)
		{
			iterations += amount;
		}

		public void CompleteIteration()
		{
			// Clamped to the iteration count: with 3 iterations and 3 completed, another call
			// keeps 3; with no iterations added it stays 0.
			completedIterations = Mathf.Min(completedIterations + 1, iterations);
		}

		internal virtual int GetPoints()
		{
			return points;
		}

		internal virtual string GetLocalizedDescription()
		{
			// A null or empty description gives an empty string without asking the localizer.
			return string.IsNullOrEmpty(description) ? string.Empty : Localizer.Get(description);
		}

		public virtual Vector3 GetEffectPosition()
		{
			return cachedTransform.position;
		}

		public virtual void SetCompleted(IPlayerAgent agent)
		{
			if (IsActive)
			{
				state = State.Completed;

				// Listeners hear about the completion before the points are awarded.
				OnObjectiveCompleted();

				if (objectiveFinishedCoroutine != null)
				{
					// Any earlier wait is killed first, so only one finish coroutine is ever held.
					objectiveFinishedCoroutine.KillCoroutine();
					objectiveFinishedCoroutine = null;
				}
				objectiveFinishedCoroutine = elbeRo.General.Coroutine.Create(WaitAndFinishObjective(completionDelay), false);

				// No score is given for zero or negative points or without an agent; the objective
				// still finishes.
				if (GetPoints() > 0 && agent != null)
				{
					ScoreBonus score = ObjectPoolManager.CreateObject<ScoreBonus>();
					score.Description = GetLocalizedDescription();
					score.Points = GetPoints();
					score.ShowMessage = true;
					score.UseMultiplier = true;
					ScoreManager.AddScore(score, agent.Player);
				}
			}
		}

		public virtual void SetFailed()
		{
			if (IsActive)
			{
				state = State.Failed;
				if (onObjectiveFailed != null) onObjectiveFailed(this);
				// Failure has no delay, unlike completion.
				FinishObjective();
			}
		}

		/// <summary>
		/// Sent by the developer console and the tutorial: completes the objective for the dolphin.
		/// </summary>
		public void CompleteObjective()
		{
			// The dolphin singleton stands in as the agent, so its player gets the points.
			SetCompleted(CYVATRA.Game.Dolphin.Dolphin.Instance);
		}

		protected void OnObjectiveCompleted()
		{
			if (onObjectiveCompleted != null) onObjectiveCompleted(this);
		}

		protected IEnumerator WaitAndFinishObjective(float delay)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			// Cleared before finishing, so the pause handler no longer reaches a coroutine that
			// has ended.
			objectiveFinishedCoroutine = null;
			FinishObjective();
		}

		protected virtual void FinishObjective()
		{
			IsFinished = true;
			if (onObjectiveFinished != null) onObjectiveFinished(this);
		}
	}
}
