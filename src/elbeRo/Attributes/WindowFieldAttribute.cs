using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the string field holds the name of a window of the given type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class WindowFieldAttribute : Attribute
	{
		public WindowFieldAttribute(Type windowType)
		{
		}
	}
}
