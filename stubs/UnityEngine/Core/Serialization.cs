// Stand-in for Unity's serialization rules and Object.Instantiate's cloning (Unity engine API): ISerializationCallbackReceiver, which fields count as serialized, and the copy of a hierarchy with references remapped.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Unity's rules for serialized fields: public or [SerializeField], not static, readonly, const or [NonSerialized], through the base classes.
    /// Built-in (non-script) components of this stand-in, such as RectTransform or Collider, keep their state in private fields: those count too.</summary>
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static FieldInfo[] Of(Type type)
        {
            lock (cache)
            {
                FieldInfo[] found;
                if (cache.TryGetValue(type, out found)) return found;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !IsBuiltInState(f)) continue;
                        list.Add(f);
                    }
                }
                found = list.ToArray();
                cache[type] = found;
                return found;
            }
        }

        internal static bool IsEngineType(Type t) { return t.Assembly == engineAssembly; }

        private static bool IsBuiltInState(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return IsEngineType(d) && typeof(Component).IsAssignableFrom(d) && !typeof(MonoBehaviour).IsAssignableFrom(d)
                && d != typeof(Component) && d != typeof(Behaviour) && d != typeof(Transform);
        }

        internal static bool IsPlainSerializable(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsArray && !IsList(t);
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        /// <summary>Whether Unity would serialize a field of this type.</summary>
        internal static bool IsSerializable(Type t, bool allowCollection = true)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return allowCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializable(e, false);
            return IsPlainSerializable(t);
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    /// <summary>Object.Instantiate: copies a hierarchy (or a ScriptableObject / plain asset), remapping references into the copied hierarchy.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src != null) return InstantiateHierarchy(original, src, parent, worldSpace, position, rotation);
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = ScriptableObject.CreateRaw(so.GetType());
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance) { { so, copy } };
                if (so is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
                CopyFields(so, copy, map, 0);
                copy.name = so.name + "(Clone)";
                copy.hideFlags = so.hideFlags;
                if (copy is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
                Engine.WakeScriptableObject(copy);
                return copy;
            }
            // MemberwiseClone copies member by member, so reference-typed fields such as arrays
            // and lists are shared by the original and the clone; Unity's Instantiate gives the
            // clone its own copy of the data.
            Object plain = original.ShallowCopy();
            plain.name = original.name + "(Clone)";
            return plain;
        }

        private static Object InstantiateHierarchy(Object original, GameObject src, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone;
            Engine.Suspend();
            try
            {
                clone = CloneTree(src, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (!(pair.Key is Component)) continue;
                    if (pair.Key is ISerializationCallbackReceiver before) Safe(before.OnBeforeSerialize);
                    CopyFields(pair.Key, pair.Value, map, 0);
                    if (pair.Value is ISerializationCallbackReceiver after) Safe(after.OnAfterDeserialize);
                }
                clone.name = src.name + "(Clone)";
                Transform ct = clone.transform, st = src.transform;
                if (position.HasValue)
                {
                    if (parent != null) ct.SetParent(parent, false);
                    ct.position = position.Value;
                    ct.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent != null)
                {
                    if (worldSpace)
                    {
                        ct.position = st.position;
                        ct.rotation = st.rotation;
                        ct.localScale = st.lossyScale;
                        ct.SetParent(parent, true);
                    }
                    else ct.SetParent(parent, false);
                }
                else if (st.parentRef != null)
                {
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                    ct.localScale = st.lossyScale;
                }
            }
            finally { Engine.Resume(); }
            return original is GameObject ? clone : map[original];
        }

        private static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            g.hideFlags = src.hideFlags;
            g.SetActive(src.activeSelf);
            map[src] = g;
            Transform st = src.transform;
            if (st.GetType() != typeof(Transform)) Transform.Replace(g, st.GetType());
            Transform gt = g.transform;
            gt.localPosition = st.localPosition;
            gt.localRotation = st.localRotation;
            gt.localScale = st.localScale;
            gt.hideFlags = st.hideFlags;
            map[st] = gt;
            for (int i = 1; i < src.components.Count; i++)
            {
                Component sc = src.components[i];
                if (sc.destroyed) continue;
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.gameObjectRef = g;
                c.hideFlags = sc.hideFlags;
                g.components.Add(c);
                Engine.AddLiveComponent(c);
                if (sc is Behaviour sb) ((Behaviour)c).enabled = sb.enabled;
                map[sc] = c;
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentRef = gt;
                gt.children.Add(cc.transform);
            }
            return g;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(src.GetType()))
            {
                if (!SerializedFields.IsSerializable(f.FieldType)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            }
        }

        private static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (SerializedFields.IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CloneValue(item, map, depth));
                return list;
            }
            if (SerializedFields.IsEngineType(t) || depth > 10 || !SerializedFields.IsPlainSerializable(t)) return v;
            object result = SerializedFields.NewInstance(t);
            CopyFields(v, result, map, depth + 1);
            return result;
        }
    }

    internal sealed class ReferenceComparer : IEqualityComparer<Object>
    {
        internal static readonly ReferenceComparer Instance = new ReferenceComparer();
        public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
        public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
    }
}
