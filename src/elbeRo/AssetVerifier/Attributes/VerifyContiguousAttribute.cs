using System;

namespace elbeRo.AssetVerifier.Attributes
{
	/// <summary>
	/// Asset verifier: the array or list must have no empty entries.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class VerifyContiguousAttribute : Attribute
	{
	}
}
