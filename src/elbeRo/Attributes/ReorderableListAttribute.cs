using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Inspector: the list is drawn reorderable, with the given abilities.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ReorderableListAttribute : Attribute
	{
		public ReorderableListAttribute(bool draggable = true, bool displayHeader = true, bool displayAddButton = true, bool displayRemoveButton = true)
		{
		}
	}
}
