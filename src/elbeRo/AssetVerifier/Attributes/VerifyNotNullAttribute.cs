using System;

namespace elbeRo.AssetVerifier.Attributes
{
	/// <summary>
	/// Asset verifier: the reference must be set.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class VerifyNotNullAttribute : Attribute
	{
	}
}
