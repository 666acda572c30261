using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the field is shown as a time span.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class TimeSpanAttribute : Attribute
	{
	}
}
