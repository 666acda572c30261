using System;
using elbeRo.AssetVerifier;

namespace elbeRo.AssetVerifier.Attributes
{
	/// <summary>
	/// Asset verifier: the localization id must exist; a missing one is reported with Serverity.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class VerifyLocalizationAvailableAttribute : Attribute
	{
		public MessageSeverity Serverity { get; set; }
	}
}
