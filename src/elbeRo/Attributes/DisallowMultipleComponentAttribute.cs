using System;

namespace elbeRo.Attributes
{
	/// <summary>
	/// Only one component of the given type family may sit on a game object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DisallowMultipleComponentAttribute : Attribute
	{
		public DisallowMultipleComponentAttribute(Type baseType)
		{
		}
	}
}
