// Stand-in for the type-reference library's ClassTypeReference: a serializable reference to a class,
// kept as its type name.
using System;
using UnityEngine;

namespace TypeReferences
{
	/// <summary>
	///     Reference to a class type, serialized as the type's name (full or assembly-qualified).
	/// </summary>
	[Serializable]
	public sealed class ClassTypeReference
	{
		[SerializeField]
		private string classRef;

		private Type type;

		public ClassTypeReference()
		{
		}

		public ClassTypeReference(Type type)
		{
			Type = type;
		}

		/// <summary>
		///     The referenced type, or null when the name is empty or names no loaded type.
		/// </summary>
		public Type Type
		{
			get
			{
				if (type == null && !string.IsNullOrEmpty(classRef))
				{
					type = Type.GetType(classRef);
					foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						if (type != null)
						{
							break;
						}
						type = assembly.GetType(classRef);
					}
				}
				return type;
			}
			set
			{
				type = value;
				classRef = value != null ? value.AssemblyQualifiedName : string.Empty;
			}
		}

		public override string ToString()
		{
			return Type != null ? Type.FullName : "(None)";
		}
	}
}
