// Stand-in for the type-reference library's ClassExtendsAttribute: limits a ClassTypeReference
// field to subclasses of a base type (an inspector hint).
using System;
using UnityEngine;

namespace TypeReferences
{
	/// <summary>
	///     Limits the types that can be picked for a <see cref="ClassTypeReference"/> field to
	///     classes that extend <see cref="BaseType"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class ClassExtendsAttribute : PropertyAttribute
	{
		public ClassExtendsAttribute(Type baseType)
		{
			BaseType = baseType;
		}

		public Type BaseType { get; private set; }

		public ClassGrouping Grouping { get; set; }

		public bool AllowAbstract { get; set; }
	}
}
