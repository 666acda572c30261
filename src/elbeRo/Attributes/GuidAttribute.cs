using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the string field holds a generated GUID.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class GuidAttribute : Attribute
	{
	}
}
