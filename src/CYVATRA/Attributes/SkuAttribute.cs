using System;

namespace CYVATRA.Attributes
{
	/// <summary>
	/// Marks a string field holding the sku of a store item; the inspector offers the item skus.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SkuAttribute : Attribute
	{
	}
}
