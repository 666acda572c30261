using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the field shows only in the debug inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideInNormalInspectorAttribute : Attribute
	{
	}
}
