using System;

namespace CYVATRA.Platform.IAP.Components
{
	/// <summary>
	/// Shows a preview of the asset field's value, of the given type, in the inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class PreviewAttribute : Attribute
	{
		public PreviewAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}
}
