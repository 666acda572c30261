using System;
using UnityEngine;

namespace elbeRo.Extensions
{
	/// <summary>
	/// Walks a GameObject hierarchy: the object itself and its children (active or not), or its parents.
	/// </summary>
	public static class HierarchyExtension
	{
		public static void ForEach(this GameObject go, Action<GameObject> action)
		{
			action(go);
			foreach (Transform child in go.transform)
			{
				child.gameObject.ForEach(action);
			}
		}

		public static void ForEachComponent<T>(this GameObject go, Action<T> action) where T : Component
		{
			T[] components = go.GetComponentsInChildren<T>(true);
			for (int i = 0; i < components.Length; i++)
			{
				action(components[i]);
			}
		}

		/// <summary>
		/// The first component of type T on the object or one of its parents.
		/// </summary>
		public static T GetComponentInParents<T>(this GameObject go) where T : Component
		{
			for (Transform t = go.transform; t; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The first descendant with the given name, depth first; null when there is none.
		/// </summary>
		public static Transform FindChildByName(this Transform parent, string name)
		{
			foreach (Transform child in parent)
			{
				if (child.name == name)
				{
					return child;
				}
				Transform found = child.FindChildByName(name);
				if (found)
				{
					return found;
				}
			}
			return null;
		}
	}
}
