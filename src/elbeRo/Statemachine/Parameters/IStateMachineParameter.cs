/*
 * One named, typed state machine parameter with a hash, a ParameterType and a Hidden flag. Each
 * value kind has both a default value and a current value. InitializeFromRecord loads the
 * parameter from a serialized ParameterRecord.
 */
using UnityEngine;

namespace elbeRo.StateMachine.Parameters
{
	public interface IStateMachineParameter
	{
		string	Name					{ get; set; }
		int		Hash					{ get; }
		bool	DefaultBoolValue		{ get; set; }
		int		DefaultIntValue			{ get; set; }
		float	DefaultFloatValue		{ get; set; }
		string	DefaultStringValue		{ get; set; }
		Vector2	DefaultVector2Value		{ get; set; }
		Vector3	DefaultVector3Value		{ get; set; }
		Quaternion		DefaultQuaternionValue	{ get; set; }
		Color			DefaultColorValue		{ get; set; }
		UnityEngine.Object	DefaultObjectValue		{ get; set; }

		bool	BoolValue				{ get; set; }
		int		IntValue				{ get; set; }
		float	FloatValue				{ get; set; }
		string	StringValue				{ get; set; }
		Vector2	Vector2Value			{ get; set; }
		Vector3	Vector3Value			{ get; set; }
		Quaternion		QuaternionValue			{ get; set; }
		Color			ColorValue				{ get; set; }
		UnityEngine.Object	ObjectValue				{ get; set; }
		/// <summary>
		/// Instance is the only kind with a current value but no default.
		/// </summary>
		object			InstanceValue			{ get; set; }

		bool	Hidden					{ get; }
		ParameterType	Type					{ get; set; }

		void InitializeFromRecord(ParameterRecord parameter);
	}
}
