using System;

namespace elbeRo.UI.Transition
{
	/// <summary>
	/// Runs all transitions of a container (menu, dialog) together; the callback comes once the
	/// last one has finished, or at once when there are none.
	/// </summary>
	public static class TransitionContainerExtension
	{
		public static void TweenIn(this ITransitionContainer container, Action onCompleted = null)
		{
			Run(container, true, onCompleted);
		}

		public static void TweenOut(this ITransitionContainer container, Action onCompleted = null)
		{
			Run(container, false, onCompleted);
		}

		public static void GoTo(this ITransitionContainer container, float normalizedTime)
		{
			foreach(AbstractTransition transition in container.Transitions)
			{
				if(transition)
				{
					transition.GoTo(normalizedTime);
				}
			}
		}

		private static void Run(ITransitionContainer container, bool tweenIn, Action onCompleted)
		{
			AbstractTransition[] transitions = container.Transitions;
			int pending = 1;
			Action done = () =>
			{
				if(--pending == 0 && onCompleted != null)
				{
					onCompleted();
				}
			};

			foreach(AbstractTransition transition in transitions)
			{
				if(transition && transition.isActiveAndEnabled)
				{
					pending++;
					if(tweenIn)
					{
						transition.TweenIn(done);
					}
					else
					{
						transition.TweenOut(done);
					}
				}
			}
			done();
		}
	}
}
