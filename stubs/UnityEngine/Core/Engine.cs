// Stand-in for the Unity engine's internals behind the scripting API (Unity engine API): the object registry, the lifecycle of components (Awake/OnEnable/OnDisable/OnDestroy), destruction, message lookup by reflection and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<Object> allObjects = new List<Object>();
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> liveComponents = new List<Component>();
        private static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly HashSet<Object> dying = new HashSet<Object>();
        internal static int suspend;
        internal static long fixedStepCount;
        internal static bool inEndOfFrame;

        internal static void Register(Object o) { allObjects.Add(o); }

        internal static void AddLiveComponent(Component c) { liveComponents.Add(c); }

        internal static void RemoveLiveComponent(Component c) { liveComponents.Remove(c); }

        // ---- activation ----

        /// <summary>While suspended (scene building, cloning), no Awake/OnEnable/OnDisable runs; Resume brings every object up to date.</summary>
        internal static void Suspend() { suspend++; }

        internal static void Resume()
        {
            if (--suspend > 0) return;
            suspend = 0;
            foreach (GameObject g in gameObjects.ToArray())
                if (!g.destroyed && g.transform.parentRef == null) Refresh(g);
        }

        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Brings one component's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.</summary>
        internal static void RefreshComponent(Component c)
        {
            if (suspend > 0 || c.destroyed || dying.Contains(c) || c.gameObjectRef == null || c is Transform) return;
            GameObject go = c.gameObjectRef;
            if (!go.activeInHierarchy || dying.Contains(go))
            {
                if (c.enableNotified)
                {
                    c.enableNotified = false;
                    Messages.Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb) Coroutines.StopOwner(mb);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            bool want = !(c is Behaviour b) || b.enabled;
            if (want && !c.enableNotified)
            {
                c.enableNotified = true;
                Messages.Call(c, "OnEnable");
            }
            else if (!want && c.enableNotified)
            {
                c.enableNotified = false;
                Messages.Call(c, "OnDisable");
            }
        }

        internal static void WakeScriptableObject(ScriptableObject so)
        {
            if (!so.awoken)
            {
                so.awoken = true;
                Messages.Call(so, "Awake");
            }
            if (!so.enableNotified && !so.destroyed)
            {
                so.enableNotified = true;
                Messages.Call(so, "OnEnable");
            }
        }

        // ---- frame phases ----

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (Component c in liveComponents.ToArray())
                {
                    if (c.destroyed || c.started || !c.awoken || !c.enableNotified || !c.gameObjectRef.activeInHierarchy) continue;
                    c.started = true;
                    any = true;
                    object r = Messages.Call(c, "Start");
                    if (r is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed && mb.gameObjectRef.activeInHierarchy)
                        Coroutines.Start(mb, e);
                }
                if (!any) break;
            }
        }

        internal static void RunMessage(string message)
        {
            foreach (Component c in liveComponents.ToArray())
            {
                if (c.destroyed || !c.started || !c.enableNotified || !Messages.Has(c.GetType(), message)) continue;
                if (!c.gameObjectRef.activeInHierarchy) continue;
                Messages.Call(c, message);
            }
        }

        /// <summary>Sends a message with one argument to every component of every active object (OnApplicationPause and the like).</summary>
        internal static void SendToAll(string message, object arg)
        {
            foreach (Component c in liveComponents.ToArray())
            {
                if (c.destroyed || c.gameObjectRef == null || !c.gameObjectRef.activeInHierarchy || !c.awoken) continue;
                if (arg == null) Messages.Call(c, message);
                else Messages.Call1(c, message, arg);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.timeNow + t : double.NegativeInfinity));
        }

        internal static void ProcessDestroys()
        {
            for (int guard = 0; guard < 1000; guard++)
            {
                int index = pendingDestroys.FindIndex(p => p.Value <= Time.timeNow + 1e-9);
                if (index < 0) return;
                Object o = pendingDestroys[index].Key;
                pendingDestroys.RemoveAt(index);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed || dying.Contains(o)) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform)
            {
                Debug.LogError("Destroying the Transform component of a GameObject is not permitted; destroy the GameObject instead.");
            }
            else if (o is Component c)
            {
                dying.Add(c);
                Retire(c);
                if (c.awoken) Messages.Call(c, "OnDestroy");
                if (c.gameObjectRef != null) c.gameObjectRef.components.Remove(c);
                Kill(c);
            }
            else if (o is ScriptableObject so)
            {
                dying.Add(so);
                if (so.enableNotified) { so.enableNotified = false; Messages.Call(so, "OnDisable"); }
                if (so.awoken) Messages.Call(so, "OnDestroy");
                Kill(so);
            }
            else Kill(o);
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Gather(root, all);
            foreach (GameObject g in all) dying.Add(g);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray()) Retire(c);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && c.awoken && !dying.Contains(c) && !(c is Transform)) { dying.Add(c); Messages.Call(c, "OnDestroy"); }
            Transform p = root.transform.parentRef;
            if (p != null) p.children.Remove(root.transform);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray()) Kill(c);
                gameObjects.Remove(g);
                Kill(g);
            }
        }

        private static void Gather(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform t in g.transform.children.ToArray()) Gather(t.gameObject, into);
        }

        /// <summary>OnDisable, and stops the component's coroutines and invokes.</summary>
        private static void Retire(Component c)
        {
            if (c.enableNotified)
            {
                c.enableNotified = false;
                Messages.Call(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopOwner(mb);
                Invokes.Cancel(mb, null);
            }
        }

        private static void Kill(Object o)
        {
            o.destroyed = true;
            dying.Remove(o);
            allObjects.Remove(o);
            if (o is Component c) liveComponents.Remove(c);
        }

        internal static void ResetAll()
        {
            suspend = 0;
            for (int pass = 0; pass < 8 && gameObjects.Count > 0; pass++)
                foreach (GameObject g in gameObjects.ToArray())
                    if (!g.destroyed && g.transform.parentRef == null) DestroyNow(g);
            foreach (Object o in allObjects.ToArray()) DestroyNow(o);
            foreach (Object o in allObjects) o.destroyed = true;
            foreach (GameObject g in gameObjects) g.destroyed = true;
            allObjects.Clear();
            gameObjects.Clear();
            liveComponents.Clear();
            pendingDestroys.Clear();
            dying.Clear();
            fixedStepCount = 0;
            inEndOfFrame = false;
        }

        // ---- lookup ----

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive, bool includeAssets)
        {
            foreach (Object o in allObjects.ToArray())
            {
                if (o.destroyed || !type.IsInstanceOfType(o)) continue;
                GameObject g = o as GameObject ?? (o as Component)?.gameObjectRef;
                if (o is Component && g == null) continue;
                if (g != null)
                {
                    if (g.destroyed) continue;
                    if (!includeAssets && g.IsAssetObject) continue;
                    if (!includeInactive && !g.HierarchyActive) continue;
                }
                yield return o;
            }
        }

        internal static Array ToTypedArray(IEnumerable items, Type elementType, Type fallback = null)
        {
            List<object> list = new List<object>();
            foreach (object o in items) list.Add(o);
            Type t = elementType;
            if (fallback != null && !fallback.IsAssignableFrom(elementType)) t = fallback;
            Array a = Array.CreateInstance(t, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }

        internal static Object[] ToTypedArray(IEnumerable<Object> items, Type elementType)
        {
            if (!typeof(Object).IsAssignableFrom(elementType)) elementType = typeof(Object);
            return (Object[])ToTypedArray((IEnumerable)items, elementType);
        }

        internal static T[] ToTypedArray<T>(IEnumerable<Component> items)
        {
            List<T> list = new List<T>();
            foreach (Component c in items) list.Add((T)(object)c);
            return list.ToArray();
        }
    }

    /// <summary>Finds message methods (Awake, Update, SendMessage targets...) by name, private ones included, cached per type.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            (Type, string, int) key = (type, name, paramCount);
            MethodInfo found;
            lock (cache)
            {
                if (cache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    if (paramCount >= 0 && m.GetParameters().Length != paramCount) continue;
                    found = m;
                    break;
                }
            }
            lock (cache) cache[key] = found;
            return found;
        }

        internal static bool Has(Type type, string name) { return FindMethod(type, name, 0) != null; }

        internal static object Call(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Invoke(m, target, null);
        }

        internal static object Call1(object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            if (m != null) return Invoke(m, target, new[] { arg });
            return Call(target, name);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
                return null;
            }
        }

        /// <summary>Calls the named method on each component of an active object; true when some component had it.</summary>
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || c is Transform) continue;
                Type t = c.GetType();
                MethodInfo m1 = FindMethod(t, name, 1);
                MethodInfo m0 = FindMethod(t, name, 0);
                if (m1 == null && m0 == null) continue;
                received = true;
                if (m1 != null)
                {
                    Type pt = m1.GetParameters()[0].ParameterType;
                    if (value != null && pt.IsInstanceOfType(value)) { Invoke(m1, c, new[] { value }); continue; }
                    if (value == null && m0 == null) { Invoke(m1, c, new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null }); continue; }
                    if (m0 == null)
                    {
                        object converted;
                        try { converted = Convert.ChangeType(value, pt); }
                        catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + t.Name + ": wrong argument type"); continue; }
                        Invoke(m1, c, new[] { converted });
                        continue;
                    }
                }
                Invoke(m0, c, null);
            }
            return received;
        }
    }

    /// <summary>Pending Invoke/InvokeRepeating calls, run by the frame loop in scaled time.</summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour target;
            public string name;
            public double due;
            public float rate;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour target, string name, float time, float rate)
        {
            entries.Add(new Entry { target = target, name = name, due = Time.timeNow + Math.Max(0f, time), rate = rate });
        }

        internal static void Cancel(MonoBehaviour target, string name)
        {
            entries.RemoveAll(e => ReferenceEquals(e.target, target) && (name == null || e.name == name));
        }

        internal static void Run()
        {
            List<Entry> due = entries.FindAll(e => e.due <= Time.timeNow + 1e-9);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Entry e in due)
            {
                if (!entries.Contains(e)) continue;
                if (e.target.destroyed) { entries.Remove(e); continue; }
                if (e.rate > 0f) e.due += e.rate;
                else if (e.rate == 0f) e.due = Time.timeNow + 1e-6;
                else entries.Remove(e);
                MethodInfo m = Messages.FindMethod(e.target.GetType(), e.name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(m, e.target, null);
            }
        }

        internal static void Clear() { entries.Clear(); }
    }

    /// <summary>Resolves type names across all loaded assemblies.</summary>
    internal static class TypeFinder
    {
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type found;
            lock (cache)
            {
                if (cache.TryGetValue(name, out found) && found != null) return found;
            }
            found = Type.GetType(name, false);
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(name, false);
                    if (found != null) break;
                }
            }
            if (found == null)
            {
                LoadReferencedAssemblies();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(name, false);
                    if (found != null) break;
                }
            }
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
                    found = Array.Find(types, x => x.Name == name && typeof(Object).IsAssignableFrom(x));
                    if (found != null) break;
                }
            }
            lock (cache) cache[name] = found;
            return found;
        }

        /// <summary>Makes sure the program's referenced assemblies (such as the game's) are loaded before searching them.</summary>
        private static void LoadReferencedAssemblies()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null) return;
            foreach (AssemblyName n in entry.GetReferencedAssemblies())
            {
                try { Assembly.Load(n); }
                catch (Exception) { }
            }
        }
    }
}
