using System;

namespace elbeRo.AssetVerifier.Attributes
{
	/// <summary>
	/// Asset verifier: the string or collection must not be empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class VerifyNotEmptyAttribute : Attribute
	{
	}
}
