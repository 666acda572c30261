using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the int field holds a layer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class LayerFieldAttribute : Attribute
	{
	}
}
