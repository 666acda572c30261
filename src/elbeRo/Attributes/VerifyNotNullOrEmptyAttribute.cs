using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Asset verifier: the string or collection must not be null or empty.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class VerifyNotNullOrEmptyAttribute : Attribute
	{
	}
}
