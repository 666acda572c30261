using System;
using elbeRo.UI.Transition;

namespace elbeRo.Legacy.NGUIExtensions.UI.Transition
{
	/// <summary>
	/// Base of the NGUI-era transitions: the framework transition, whose completion callback may
	/// also take the transition that finished.
	/// </summary>
	public abstract class AbstractWidgetTransition : AbstractTransition
	{
		public void TweenIn(Action<AbstractTransition> onCompleted)
		{
			TweenIn(() => Complete(onCompleted));
		}

		public void TweenOut(Action<AbstractTransition> onCompleted)
		{
			TweenOut(() => Complete(onCompleted));
		}

		private void Complete(Action<AbstractTransition> onCompleted)
		{
			if (onCompleted != null)
			{
				onCompleted(this);
			}
		}
	}
}
