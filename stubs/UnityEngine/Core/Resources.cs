// Stand-in for UnityEngine.Resources and TextAsset (Unity engine API): assets are files under "Resources/" beside the program; <path>.json holds a ScriptableObject, a prefab or a plain engine asset (an AudioClip), other files are TextAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;
        private string textValue;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            textValue = text ?? string.Empty;
            data = Encoding.UTF8.GetBytes(textValue);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            data = bytes;
            this.name = name;
        }

        public string text
        {
            get
            {
                if (textValue == null)
                {
                    using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) textValue = r.ReadToEnd();
                }
                return textValue;
            }
        }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        private static string RootDirectory { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache()
        {
            assets.Clear();
            texts.Clear();
        }

        // ---- public API ----

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Normalize(path);
            string json, other;
            FindFiles(key, out json, out other);
            Object found = null;
            if (type == typeof(TextAsset))
                return LoadText(key, other ?? json);
            // A .json file that parses as an asset comes back as that asset, and any other file,
            // images included, becomes a TextAsset; Unity treats every .json file as a TextAsset
            // and imports images as textures.
            if (json != null)
            {
                found = LoadJsonAsset(key, json);
                if (found == null) found = LoadText(key, json);
            }
            else if (other != null) found = LoadText(key, other);
            return AsType(found, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return (T[])LoadAll(path, typeof(T)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            List<Object> found = new List<Object>();
            string folder = Normalize(path ?? string.Empty);
            string dir = folder.Length == 0 ? RootDirectory : Path.Combine(RootDirectory, folder);
            if (Directory.Exists(dir))
            {
                SortedSet<string> keys = new SortedSet<string>(StringComparer.Ordinal);
                foreach (string file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    string rel = Path.GetRelativePath(RootDirectory, file).Replace('\\', '/');
                    int dot = rel.LastIndexOf('.');
                    keys.Add(dot > rel.LastIndexOf('/') ? rel.Substring(0, dot) : rel);
                }
                foreach (string key in keys)
                {
                    Object o = Load(key, type);
                    if (o != null && !found.Contains(o)) found.Add(o);
                }
            }
            else
            {
                Object single = Load(folder, type);
                if (single != null) found.Add(single);
            }
            return Engine.ToTypedArray(found, type);
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.ToTypedArray(Engine.FindObjects(type, true, true), type);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation is already complete on return, while
            // Unity frees unreferenced assets in the background.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        // ---- files ----

        private static string Normalize(string path)
        {
            string p = path.Replace('\\', '/').Trim('/');
            return p;
        }

        private static void FindFiles(string key, out string json, out string other)
        {
            json = null;
            other = null;
            string full = Path.Combine(RootDirectory, key);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (string.IsNullOrEmpty(file) || !Directory.Exists(dir)) return;
            foreach (string candidate in Directory.GetFiles(dir))
            {
                string name = Path.GetFileName(candidate);
                if (name.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string stem = Path.GetFileNameWithoutExtension(candidate);
                if (!string.Equals(stem, file, StringComparison.Ordinal) && !string.Equals(name, file, StringComparison.Ordinal)) continue;
                if (string.Equals(Path.GetExtension(candidate), ".json", StringComparison.OrdinalIgnoreCase)) json = candidate;
                else if (other == null) other = candidate;
            }
        }

        private static TextAsset LoadText(string key, string file)
        {
            if (file == null) return null;
            TextAsset t;
            if (texts.TryGetValue(key, out t) && t) return t;
            t = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            texts[key] = t;
            return t;
        }

        private static Object AsType(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject g && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                return g.GetComponent(type);
            return null;
        }

        // ---- JSON assets ----

        private static Object LoadJsonAsset(string key, string file)
        {
            Object cached;
            if (assets.TryGetValue(key, out cached))
            {
                if (cached) return cached;
                assets.Remove(key);
            }
            JObject root;
            try { root = JObject.Parse(File.ReadAllText(file)); }
            catch (JsonException) { return null; }
            string assetName = Path.GetFileNameWithoutExtension(file);
            if (root["components"] == null && root["children"] == null && root["type"] != null && root["type"].Type == JTokenType.String)
            {
                Type type = TypeFinder.Find((string)root["type"]);
                // A plain engine asset (an AudioClip, say): the object with its fields, no script behind it.
                if (type != null && type.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
                    && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    Object plain = (Object)Activator.CreateInstance(type);
                    plain.name = assetName;
                    assets[key] = plain;
                    if (root["fields"] is JObject plainFields) Fill(plain, plainFields, null, 0);
                    return plain;
                }
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    if (root["fields"] != null) Debug.LogError("Resources: " + key + ": unknown ScriptableObject type " + root["type"]);
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateRaw(type);
                so.name = assetName;
                assets[key] = so;
                if (root["fields"] is JObject fields) Fill(so, fields, null, 0);
                else if (so is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
                Engine.WakeScriptableObject(so);
                return so;
            }
            if (root["components"] == null && root["children"] == null) return null;
            GameObject prefab = BuildNode(root, null, assetName);
            assets[key] = prefab;
            FillNode(root, prefab, prefab);
            return prefab;
        }

        private static GameObject BuildNode(JObject node, Transform parent, string defaultName)
        {
            GameObject g = new GameObject((string)node["name"] ?? defaultName);
            if (parent == null)
            {
                g.isAsset = true;
                g.sceneHandle = 0;
            }
            else
            {
                g.transform.parentRef = parent;
                parent.children.Add(g.transform);
            }
            if (node["active"] != null) g.SetActive((bool)node["active"]);
            if (node["tag"] != null) g.tag = (string)node["tag"];
            if (node["layer"] != null) g.layer = (int)node["layer"];
            if (node["position"] != null) g.transform.localPosition = node["position"].ToObject<Vector3>(serializer);
            if (node["rotation"] != null) g.transform.localEulerAngles = node["rotation"].ToObject<Vector3>(serializer);
            if (node["scale"] != null) g.transform.localScale = node["scale"].ToObject<Vector3>(serializer);
            if (node["components"] is JArray comps)
            {
                foreach (JToken entry in comps)
                {
                    string typeName = (string)entry["type"];
                    Type type = TypeFinder.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                    {
                        Debug.LogError("Resources: unknown component type " + typeName + " in prefab " + g.name);
                        continue;
                    }
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(type)) c = g.AddComponent(type);
                    else
                    {
                        c = (Component)Activator.CreateInstance(type, true);
                        c.gameObjectRef = g;
                        g.components.Add(c);
                        Engine.AddLiveComponent(c);
                    }
                    if (entry["enabled"] != null && c is Behaviour b) b.enabled = (bool)entry["enabled"];
                }
                foreach (Component c in g.components.ToArray()) g.EnsureRequired(c.GetType());
            }
            if (node["children"] is JArray children)
                foreach (JToken child in children)
                    if (child is JObject co) BuildNode(co, g.transform, "GameObject");
            return g;
        }

        private static void FillNode(JObject node, GameObject g, GameObject prefabRoot)
        {
            if (node["components"] is JArray comps)
            {
                Dictionary<Type, int> seen = new Dictionary<Type, int>();
                foreach (JToken entry in comps)
                {
                    Type type = TypeFinder.Find((string)entry["type"]);
                    if (type == null) continue;
                    int index;
                    seen.TryGetValue(type, out index);
                    seen[type] = index + 1;
                    Component c = NthComponent(g, type, index);
                    if (c != null && entry["fields"] is JObject fields) Fill(c, fields, prefabRoot, 0);
                    else if (c is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
                }
            }
            if (node["children"] is JArray children)
            {
                int i = 0;
                foreach (JToken child in children)
                    if (child is JObject co) FillNode(co, g.transform.children[i++].gameObject, prefabRoot);
            }
        }

        private static Component NthComponent(GameObject g, Type type, int n)
        {
            foreach (Component c in g.components)
                if (c.GetType() == type && n-- == 0) return c;
            return null;
        }

        /// <summary>Fills the serialized fields named in the JSON object, then calls OnAfterDeserialize.</summary>
        private static void Fill(object target, JObject fields, GameObject prefabRoot, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                JToken token;
                if (!fields.TryGetValue(f.Name, out token)) continue;
                try { f.SetValue(target, Convert(token, f.FieldType, prefabRoot, depth)); }
                catch (Exception e)
                {
                    Debug.LogError("Resources: cannot set " + target.GetType().Name + "." + f.Name + ": " + e.Message);
                }
            }
            if (target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        private static object Convert(JToken token, Type type, GameObject prefabRoot, int depth)
        {
            if (token == null || token.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return Reference((string)token, type, prefabRoot);
            Type element = SerializedFields.ElementType(type);
            if (element != null && token is JArray items)
            {
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(Convert(items[i], element, prefabRoot, depth), i);
                    return a;
                }
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JToken item in items) list.Add(Convert(item, element, prefabRoot, depth));
                return list;
            }
            if (token is JObject obj && depth < 10 && SerializedFields.IsPlainSerializable(type) && !SerializedFields.IsEngineType(type))
            {
                object value = SerializedFields.NewInstance(type);
                Fill(value, obj, prefabRoot, depth + 1);
                return value;
            }
            return token.ToObject(type, serializer);
        }

        /// <summary>A resource path, or "#child/path[:ComponentType]" inside the prefab being loaded.</summary>
        private static Object Reference(string text, Type type, GameObject prefabRoot)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (text[0] != '#') return Load(text, type);
            if (prefabRoot == null)
            {
                Debug.LogError("Resources: reference " + text + " used outside a prefab");
                return null;
            }
            string path = text.Substring(1);
            string componentName = null;
            int colon = path.IndexOf(':');
            if (colon >= 0)
            {
                componentName = path.Substring(colon + 1);
                path = path.Substring(0, colon);
            }
            Transform t = path.Length == 0 || path == "." ? prefabRoot.transform : prefabRoot.transform.Find(path);
            if (t == null)
            {
                Debug.LogError("Resources: no child " + path + " in prefab " + prefabRoot.name);
                return null;
            }
            Object result;
            if (componentName != null) result = t.gameObject.GetComponent(componentName);
            else if (type == typeof(GameObject) || type == typeof(Object)) result = t.gameObject;
            else result = t.gameObject.GetComponent(type);
            return result != null && type.IsInstanceOfType(result) ? result : null;
        }
    }
}
