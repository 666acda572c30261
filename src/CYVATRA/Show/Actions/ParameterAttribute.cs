using System;

namespace CYVATRA.Show.Actions
{
	/// <summary>
	/// Inspector hint on a parameter field of a show action: which kinds of parameter it takes
	/// and whether it may stay unset.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ParameterAttribute : Attribute
	{
		public enum Type
		{
			All,
			Constant,
			Parameter
		}

		public enum OptionalType
		{
			Required,
			Optional
		}

		public Type AllowedType { get; set; }

		public OptionalType Optional { get; set; }
	}
}
