/*
 * Contract that exposes an array of AbstractTransition instances.
 */
using elbeRo.UI.Transition;
using UnityEngine;

namespace elbeRo.UI.Transition
{
	public interface ITransitionContainer
	{
		AbstractTransition[] Transitions { get; }
	}
}
