using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the string field holds a localization id.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class LocalizedStringAttribute : Attribute
	{
	}
}
