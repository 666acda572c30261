// The blank parts a saved scene would hold, shared by the scene builders: children named after a
// serialized field, and the fill of a component's empty serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using elbeRo.UI.Window;
using UnityEngine;

namespace Host
{
    /// <summary>Which of the game's own components a fill creates for empty references.</summary>
    internal enum GameParts
    {
        /// <summary>None (the show's scene).</summary>
        None,
        /// <summary>Those that [VerifyNotNull] requires, on the component itself; a button has its collider and a
        /// texture is 1x1 (the main menu).</summary>
        Verified,
        /// <summary>All, a few levels deep; a prefab's copy stays inactive (the multiplayer parts).</summary>
        All,
    }

    internal static class Blanks
    {
        private static readonly Assembly GameAssembly = typeof(MenuManager).Assembly;

        /// <summary>The game's class of that name (every class the scenes name is in the build).</summary>
        internal static Type GameType(string name)
        {
            return GameAssembly.GetType(name, true);
        }

        internal static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        internal static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
        }

        /// <summary>Gives the component's empty serialized fields what a saved scene gives them: empty strings,
        /// arrays and lists, new plain serializable objects, the parts of the game's serializable structs (in a
        /// child named after the field), and blank child objects named after the field for
        /// GameObject, Transform and widget (NGUI, UGUI and other engine component) references, and the game's
        /// own components as <paramref name="parts"/> says.</summary>
        internal static Component Fill(Component component, GameParts parts)
        {
            FillFields(component, component.transform, 0, parts);
            return component;
        }

        private static void FillFields(object target, Transform owner, int depth, GameParts parts)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))) continue;
                    if (depth < 3 && IsPartsStruct(field.FieldType))
                    {
                        // A serializable struct of the game's holding parts: its parts go into a child named after the field.
                        object boxed = field.GetValue(target);
                        FillFields(boxed, Child(owner, field.Name).transform, depth + 1, parts);
                        field.SetValue(target, boxed);
                        continue;
                    }
                    if (field.GetValue(target) != null) continue;
                    object value = Blank(field.FieldType, field.Name, owner, depth, field.IsDefined(typeof(elbeRo.AssetVerifier.Attributes.VerifyNotNullAttribute), true), parts);
                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        private static bool IsPartsStruct(Type type)
        {
            return type.IsValueType && !type.IsEnum && type.IsSerializable && type.Assembly == GameAssembly
                && Array.Exists(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType));
        }

        private static object Blank(Type type, string name, Transform owner, int depth, bool verifiedNotNull, GameParts parts)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject))
            {
                // A button (an NGUI widget the code clicks and switches) has its collider.
                GameObject go = Child(owner, name);
                if (parts == GameParts.Verified && name.EndsWith("Button", StringComparison.OrdinalIgnoreCase)) go.AddComponent<BoxCollider>();
                return go;
            }
            if (type == typeof(Transform)) return Child(owner, name).transform;
            if (parts == GameParts.Verified && (type == typeof(Texture) || type == typeof(Texture2D))) return new Texture2D(1, 1) { name = name };
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                bool game = type.Assembly == GameAssembly;
                if (parts == GameParts.All)
                {
                    if (game && depth >= 3) return null;
                    GameObject child = Child(owner, name);
                    // A prefab the code copies is no object of the scene: it stays inactive.
                    if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) child.SetActive(false);
                    Component part = child.AddComponent(type);
                    if (game) FillFields(part, part.transform, depth + 1, parts);
                    return part;
                }
                if (!game) return Child(owner, name).AddComponent(type);
                // The game's classes only where the asset verifier requires them set, filled the same way before they wake.
                if (parts == GameParts.None || !verifiedNotNull || depth > 0) return null;
                GameObject verified = Child(owner, name);
                verified.SetActive(false);
                Component component = verified.AddComponent(type);
                FillFields(component, verified.transform, depth + 1, parts);
                verified.SetActive(true);
                return component;
            }
            if (depth < 3 && type.IsClass && type != typeof(object) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsSerializable && !type.IsAbstract
                && type.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object plain = Activator.CreateInstance(type);
                FillFields(plain, owner, depth + 1, parts);
                return plain;
            }
            return null;
        }
    }
}
