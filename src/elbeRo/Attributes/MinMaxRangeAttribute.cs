using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: a MinMax field drawn as a range slider between the limits.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class MinMaxRangeAttribute : Attribute
	{
		public MinMaxRangeAttribute(float minLimit, float maxLimit)
		{
		}
	}
}
