using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the int field is picked from the given values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class IntPopupAttribute : Attribute
	{
		public IntPopupAttribute(params int[] values)
		{
			Values = values;
		}

		public int[] Values { get; private set; }
	}
}
