using System;
using System.Reflection;

/// <summary>
/// Older access path kept by part of the code: Singleton&lt;X&gt;.Instance gives the same object
/// as X.Instance, whichever singleton base X uses (the nearest static Instance up the hierarchy).
/// </summary>
public static class Singleton<T> where T : class
{
	private static PropertyInfo instanceProperty;

	public static T Instance
	{
		get
		{
			for(Type type = typeof(T); instanceProperty == null && type != null; type = type.BaseType)
			{
				instanceProperty = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
			}
			return instanceProperty != null ? instanceProperty.GetValue(null) as T : null;
		}
	}
}
