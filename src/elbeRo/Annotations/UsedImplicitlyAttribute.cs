using System;

namespace elbeRo.Annotations
{
	/// <summary>
	/// The member is used without a visible reference (called by the engine by name).
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class UsedImplicitlyAttribute : Attribute
	{
	}
}
