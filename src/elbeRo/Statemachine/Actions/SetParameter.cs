/*
 * On entering its state, writes one of its own serialized values into the linked parameter; the
 * parameter's type picks which field is written.
 */
using UnityEngine;

using elbeRo.StateMachine.Parameters;

namespace elbeRo.StateMachine.Actions
{
	/// <summary>
	/// Sets the linked parameter's live value when the state is entered; a trigger is set.
	/// </summary>
	[AddComponentMenu("elbeRo/Set Parameter")]
	public sealed class SetParameter : SerializedAction, IStateMachineAction
	{
		[SerializeField]
		private SerializedParameter parameter;
		[SerializeField]
		private bool boolValue;
		[SerializeField]
		private int intValue;
		[SerializeField]
		private float floatValue;
		[SerializeField]
		private string stringValue;
		[SerializeField]
		private UnityEngine.Object objectValue;

		public override void OnStateEnter()
		{
			// Without a linked parameter, entering the state writes nothing.
			if (!parameter)
			{
				return;
			}

			switch (parameter.Type)
			{
				// A trigger ignores boolValue and is always set to true; ParameterCondition clears
				// it again when its transition is taken.
				case ParameterType.Trigger: parameter.BoolValue = true; break;
				case ParameterType.Bool: parameter.BoolValue = boolValue; break;
				case ParameterType.Int: parameter.IntValue = intValue; break;
				case ParameterType.Float: parameter.FloatValue = floatValue; break;
				case ParameterType.String: parameter.StringValue = stringValue; break;
				// Object and GameObject both take objectValue; a type not listed here writes
				// nothing.
				case ParameterType.Object:
				case ParameterType.GameObject: parameter.ObjectValue = objectValue; break;
			}
		}
	}
}
