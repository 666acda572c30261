using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: adds space after the field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class PostSpaceAttribute : Attribute
	{
		public PostSpaceAttribute(float height = 8.0f)
		{
		}
	}
}
