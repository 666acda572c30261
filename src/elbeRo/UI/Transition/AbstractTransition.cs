using System;
using UnityEngine;
using elbeRo.General;

namespace elbeRo.UI.Transition
{
	/// <summary>
	/// A UI transition: one tween (made by the subclass) from the state the UI is in when the tween
	/// is first needed (out) to the subclass's target (in). TweenIn plays it forward, TweenOut
	/// backwards, GoTo jumps to a point of it (0 = out, 1 = in).
	/// </summary>
	public abstract class AbstractTransition : CachedMonoBehaviour
	{
		public enum State
		{
			None,
			TweenIn,
			TweenOut
		}

		[SerializeField]
		protected float time = 0.25f;

		[SerializeField]
		protected float delay;

		[SerializeField]
		protected GoEaseType easeType = GoEaseType.Linear;

		private GoTween tween;
		private Action onCompleted;

		public State CurrentState { get; private set; }

		protected abstract GoTween CreateTween();

		protected GoTweenConfig CreateConfig()
		{
			return new GoTweenConfig().setDelay(delay).setEaseType(easeType).onComplete(HandleTweenComplete);
		}

		private GoTween Tween
		{
			get
			{
				if(tween == null)
				{
					tween = CreateTween();
					tween.autoRemoveOnComplete = false;
				}
				return tween;
			}
		}

		public void TweenIn(Action onCompleted = null)
		{
			Play(State.TweenIn, onCompleted);
		}

		public void TweenOut(Action onCompleted = null)
		{
			Play(State.TweenOut, onCompleted);
		}

		/// <summary>
		/// Puts the UI at the given point of the transition (0 = out, 1 = in) without animating.
		/// </summary>
		public void GoTo(float normalizedTime)
		{
			Tween.pause();
			Tween.goTo(normalizedTime * time);
			CurrentState = State.None;
		}

		private void Play(State state, Action onCompleted)
		{
			// Played again the same way before it finished (a dialog tweening in its items while they tween
			// in themselves), the earlier caller still gets its callback.
			this.onCompleted = state == CurrentState ? this.onCompleted + onCompleted : onCompleted;
			CurrentState = state;
			if(state == State.TweenIn)
			{
				Tween.playForward();
			}
			else
			{
				Tween.playBackwards();
			}
		}

		private void HandleTweenComplete(AbstractGoTween completedTween)
		{
			CurrentState = State.None;
			Action callback = onCompleted;
			onCompleted = null;
			if(callback != null)
			{
				callback();
			}
		}

		protected virtual void OnDestroy()
		{
			if(tween != null)
			{
				tween.destroy();
			}
		}
	}
}
