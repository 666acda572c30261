/*
 * A graph object guarded by conditions, where Validate checks them and ConditionTypes lists their
 * types.
 */
using System;

namespace elbeRo.StateMachine
{
	public interface IConditionalObject : Graphs.IGraphObject
	{
		Type[]	ConditionTypes	{ get; }
		int		NumConditions	{ get; }

		bool Validate();
	}
}
