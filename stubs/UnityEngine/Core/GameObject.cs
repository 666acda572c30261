// Stand-in for UnityEngine.GameObject and SendMessageOptions (Unity engine API): components, activation, tags, lookup and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool activeSelfValue = true;
        private string tagValue = "Untagged";
        internal int sceneHandle;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.ActiveHandle;
            Engine.gameObjects.Add(this);
            Transform t = (Transform)Activator.CreateInstance(typeof(Transform), true);
            t.gameObjectRef = this;
            this.components.Add(t);
            Engine.AddLiveComponent(t);
            if (components != null)
                foreach (Type type in components) AddComponent(type);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public string tag
        {
            get { return tagValue; }
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) { return tagValue == tag; }

        public SceneManagement.Scene scene
        {
            get { return new SceneManagement.Scene(transform.root.gameObject.sceneHandle); }
        }

        // ---- activation ----

        public bool activeSelf { get { return activeSelfValue; } }

        /// <summary>Active in the hierarchy, ignoring whether this is a prefab asset (used for lookups that Unity also does on assets).</summary>
        internal bool HierarchyActive
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRef)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        internal bool IsAssetObject { get { return transform.root.gameObject.isAsset; } }

        public bool activeInHierarchy { get { return !destroyed && HierarchyActive && !IsAssetObject; } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a concrete Component type");
                return null;
            }
            EnsureRequired(componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transform.GetType() == componentType ? transform : Transform.Replace(this, componentType);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.AddLiveComponent(c);
            Engine.RefreshComponent(c);
            return c;
        }

        /// <summary>Adds the components that [RequireComponent] on this type asks for and that are missing.</summary>
        internal void EnsureRequired(Type componentType)
        {
            // Types whose own adding is under way are skipped, so two classes requiring each other are added once each.
            requiring.Add(componentType);
            try
            {
                foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    RequireComponent rc = (RequireComponent)attr;
                    foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && typeof(Component).IsAssignableFrom(req) && req != componentType && !requiring.Contains(req) && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
                }
            }
            finally
            {
                requiring.Remove(componentType);
            }
        }

        private readonly List<Type> requiring = new List<Type>();

        // Unity 4's shortcut properties: the component of that type on the object, or null.
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() { return Engine.ToTypedArray<T>(Collect(typeof(T), 0, true)); }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in Collect(typeof(T), 0, true)) results.Add((T)(object)c);
        }

        public Component[] GetComponents(Type type) { return (Component[])Engine.ToTypedArray(Collect(type, 0, true), type, typeof(Component)); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Collect(type, 1, includeInactive)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.ToTypedArray<T>(Collect(typeof(T), 1, includeInactive)); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component c in Collect(typeof(T), 1, includeInactive)) results.Add((T)(object)c);
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return (Component[])Engine.ToTypedArray(Collect(type, 1, includeInactive), type, typeof(Component));
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            foreach (Component c in Collect(type, 2, includeInactive)) return c;
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive) { return Engine.ToTypedArray<T>(Collect(typeof(T), 2, includeInactive)); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            return (Component[])Engine.ToTypedArray(Collect(type, 2, includeInactive), type, typeof(Component));
        }

        /// <summary>mode 0: this object only; 1: this object and its descendants (depth first); 2: this object and its ancestors.</summary>
        internal IEnumerable<Component> Collect(Type type, int mode, bool includeInactive)
        {
            if (mode == 2)
            {
                for (Transform t = transform; t != null; t = t.parentRef)
                {
                    GameObject g = t.gameObject;
                    if (!includeInactive && !g.HierarchyActive) continue;
                    foreach (Component c in g.components.ToArray())
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
                yield break;
            }
            if (mode == 1 && !includeInactive && !HierarchyActive) yield break;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            if (mode == 1)
            {
                foreach (Transform child in transform.children.ToArray())
                {
                    if (!includeInactive && !child.gameObject.activeSelfValue) continue;
                    foreach (Component c in child.gameObject.Collect(type, 1, includeInactive)) yield return c;
                }
            }
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject g in Engine.gameObjects.ToArray())
                    if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
                return null;
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in Engine.gameObjects.ToArray())
            {
                if (g.destroyed || g.transform.parentRef != null || g.name != rootName || !g.activeInHierarchy) continue;
                if (slash < 0) return g;
                Transform found = g.transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.gameObjects.ToArray())
                if (!g.destroyed && g.tagValue == tag && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in Engine.gameObjects.ToArray())
                if (!g.destroyed && g.tagValue == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parentRef)
                received |= Messages.SendToObject(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        private bool Broadcast(string methodName, object parameter)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool received = Messages.SendToObject(this, methodName, parameter);
            foreach (Transform child in transform.children.ToArray())
                received |= child.gameObject.Broadcast(methodName, parameter);
            return received;
        }
    }
}
