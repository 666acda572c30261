using System.Runtime.Serialization;

namespace elbeRo.StateMachine.Parameters
{
	/// <summary>
	/// Data contracts write members by name, but Unity fields store the integer, so append new
	/// types at the end.
	/// </summary>
	[DataContract]
	public enum ParameterType
	{
		[EnumMember]
		Float,

		[EnumMember]
		Int,

		[EnumMember]
		Bool,

		[EnumMember]
		Trigger,

		[EnumMember]
		String,

		[EnumMember]
		Vector2,

		[EnumMember]
		Vector3,

		[EnumMember]
		Quaternion,

		[EnumMember]
		Color,

		[EnumMember]
		Object,

		/// <summary>
		/// Shortcut parameter type for any UnityEngine.GameObject parameter. GameObject parameters are basicly of type Object.
		/// </summary>
		[EnumMember]
		GameObject,
		
		/// <summary>
		/// Instance comes after GameObject; moving it would change the integer stored for it.
		/// </summary>
		[EnumMember]
		Instance,
	}
}
