using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the string field holds a tag name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class TagAttribute : Attribute
	{
	}
}
