using UnityEngine;

using elbeRo.StateMachine.Parameters;

namespace elbeRo.StateMachine.Conditions
{
	/// <summary>
	/// Holds when the linked parameter's live value compares to the given value as the comparer
	/// says. A trigger holds while set and is cleared when its transition is taken.
	/// </summary>
	[AddComponentMenu("elbeRo/Parameter")]
	public sealed class ParameterCondition : SerializedCondition, IStateMachineCondition
	{
		[SerializeField]
		private SerializedParameter parameter;
		[SerializeField]
		private Comparer comparer = Comparer.Equal;
		[SerializeField]
		private bool boolValue;
		[SerializeField]
		private int intValue;
		[SerializeField]
		private float floatValue;
		[SerializeField]
		private string stringValue;

		public override bool Validate()
		{
			if (!parameter)
			{
				return false;
			}

			switch (parameter.Type)
			{
				case ParameterType.Trigger:
					return parameter.BoolValue;
				// Bools compare as 0 and 1, so only Equal and NotEqual make sense for them.
				case ParameterType.Bool:
					return StateMachineUtils.CompareInt(parameter.BoolValue ? 1 : 0, boolValue ? 1 : 0, comparer);
				case ParameterType.Int:
					return StateMachineUtils.CompareInt(parameter.IntValue, intValue, comparer);
				case ParameterType.Float:
					return StateMachineUtils.CompareFloat(parameter.FloatValue, floatValue, comparer);
				case ParameterType.String:
					return StateMachineUtils.CompareString(parameter.StringValue, stringValue, comparer);
				default:
					return false;
			}
		}

		public override void OnTransitioned()
		{
			if (parameter && parameter.Type == ParameterType.Trigger)
			{
				parameter.BoolValue = false;
			}
		}
	}
}
