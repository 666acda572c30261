using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the field is hidden while the named field has the given value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideIfAttribute : Attribute
	{
		public HideIfAttribute(string fieldName, object value)
		{
		}
	}
}
