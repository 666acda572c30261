using System.Reflection;
using UnityEngine;

namespace elbeRo.Debugging
{
	/// <summary>
	/// IMGUI helpers of the debug consoles.
	/// </summary>
	public static class GUIUtility
	{
		/// <summary>
		/// The system clipboard; the developer console's Copy sets it by reflection.
		/// </summary>
		private static string systemCopyBuffer
		{
			get { return UnityEngine.GUIUtility.systemCopyBuffer; }
			set { UnityEngine.GUIUtility.systemCopyBuffer = value; }
		}

		/// <summary>
		/// A labelled text field for an int; text that is no number leaves the value as it was.
		/// </summary>
		public static int IntField(string label, int value, GUIStyle labelStyle = null, GUIStyle textFieldStyle = null)
		{
			using(new GUILayout.HorizontalScope())
			{
				if(labelStyle != null)
				{
					GUILayout.Label(label, labelStyle);
				}
				else
				{
					GUILayout.Label(label);
				}
				string text = textFieldStyle != null ? GUILayout.TextField(value.ToString(), textFieldStyle) : GUILayout.TextField(value.ToString());
				int result;
				return int.TryParse(text, out result) ? result : value;
			}
		}

		public static void DrawSeparator(bool thick = false)
		{
			GUILayout.Label(thick ? "════════════════" : "────────────────");
		}

		/// <summary>
		/// Shows the public properties of obj, and lets the writable bool, int and string ones be
		/// edited.
		/// </summary>
		public static void DrawProperties(object obj, GUIStyle labelStyle, GUIStyle textFieldStyle, GUIStyle toggleStyle)
		{
			DrawProperties(obj, BindingFlags.Instance | BindingFlags.Public, labelStyle, textFieldStyle, toggleStyle);
		}

		public static void DrawProperties(object obj, BindingFlags flags, GUIStyle labelStyle = null, GUIStyle textFieldStyle = null, GUIStyle toggleStyle = null)
		{
			if(obj == null)
			{
				return;
			}
			labelStyle = labelStyle ?? GUI.skin.label;
			textFieldStyle = textFieldStyle ?? GUI.skin.textField;
			toggleStyle = toggleStyle ?? GUI.skin.toggle;

			foreach(PropertyInfo property in obj.GetType().GetProperties(flags))
			{
				if(!property.CanRead || property.GetIndexParameters().Length > 0)
				{
					continue;
				}
				object value = property.GetValue(obj, null);
				bool canWrite = property.CanWrite && property.GetSetMethod() != null;

				if(canWrite && property.PropertyType == typeof(bool))
				{
					bool newValue = GUILayout.Toggle((bool)value, property.Name, toggleStyle);
					if(newValue != (bool)value)
					{
						property.SetValue(obj, newValue, null);
					}
				}
				else if(canWrite && property.PropertyType == typeof(int))
				{
					int newValue = IntField(property.Name, (int)value, labelStyle, textFieldStyle);
					if(newValue != (int)value)
					{
						property.SetValue(obj, newValue, null);
					}
				}
				else if(canWrite && property.PropertyType == typeof(string))
				{
					using(new GUILayout.HorizontalScope())
					{
						GUILayout.Label(property.Name, labelStyle);
						string newValue = GUILayout.TextField((string)value ?? string.Empty, textFieldStyle);
						if(newValue != ((string)value ?? string.Empty))
						{
							property.SetValue(obj, newValue, null);
						}
					}
				}
				else
				{
					GUILayout.Label(property.Name + ": " + value, labelStyle);
				}
			}
		}
	}
}
