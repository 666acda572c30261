/*
 * Transition condition that passes once, on the call where an Animator's current state on a chosen
 * layer enters or leaves a named state. On state entry it caches the object's Animator and records
 * whether that state is already playing. Each Validate compares the current answer with the last
 * one and then stores it, so it detects changes, not a steady state.
 */
using UnityEngine;

using elbeRo.StateMachine.Parameters;

namespace CYVATRA.Shared.Conditions
{
	[AddComponentMenu("CYVATRA/Shared/Wait For Animation")]
	public sealed class WaitForAnimation : elbeRo.StateMachine.Conditions.SerializedCondition, ISharedCondition
	{
		[SerializeField] private GameObjectParameter gameObject;
		[SerializeField] private StringParameter animationName;
		[SerializeField] private IntParameter animatorLayer = 0;
		[SerializeField] private AnimationTransitionState condition;
		private Animator cachedAnimator;
		private bool wasInState = false;

		public enum AnimationTransitionState
		{
			AnimationStateEnter,
			AnimationStateExit
		}

		public override void OnStateEntered()
		{
			base.OnStateEntered();

			if (gameObject.Value)
			{
				cachedAnimator = gameObject.Value.GetComponent<Animator>();
			}

			// With no Animator both checks stay false, so Validate never passes.
			wasInState = cachedAnimator && cachedAnimator.GetCurrentAnimatorStateInfo(animatorLayer.Value).IsName(animationName.Value);
		}

		public override bool Validate()
		{
			var curInState = cachedAnimator ? cachedAnimator.GetCurrentAnimatorStateInfo(animatorLayer.Value).IsName(animationName.Value) : false;
			bool result = false;

			switch (condition)
			{
				case AnimationTransitionState.AnimationStateEnter:
					result = !wasInState && curInState;
					break;
				case AnimationTransitionState.AnimationStateExit:
					result = wasInState && !curInState;
					break;
			}

			// Stored on every call, so a change is reported only once.
			wasInState = curInState;
			return result;
		}
	}
}
