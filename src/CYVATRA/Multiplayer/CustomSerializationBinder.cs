using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace CYVATRA.Multiplayer
{
	/// <summary>
	/// Binds the type names written by BinaryFormatter to the types of the running game assembly,
	/// whatever assembly version wrote them, so saved ghosts and levels stay readable across builds.
	/// </summary>
	public sealed class CustomSerializationBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			return Type.GetType(string.Format("{0}, {1}", typeName, Assembly.GetExecutingAssembly().FullName))
				?? Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
		}
	}
}
