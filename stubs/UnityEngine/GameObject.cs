// Stand-in for Unity's GameObject: components, active state, tags and layers, the Find calls.
// An object is "in the scene" (updated by UnityHost) unless it is a loaded prefab asset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool keepOnLoad;
        bool _activeSelf = true;
        Transform _transform;

        /// <summary>
        /// Any string can be stored as a tag here, unlike Unity, which throws when a tag not
        /// defined in the project is set; FindGameObjectsWithTag likewise gives an empty array for
        /// such a tag, where Unity throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }

        internal GameObject(string name, Type transformType, bool place)
        {
            this.name = name;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            Attach(t);
            if (place) Place(true);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>Puts this hierarchy into the scene (or keeps it as an asset), waking its components.</summary>
        internal void Place(bool scene)
        {
            foreach (GameObject go in Hierarchy()) go.inScene = scene;
            if (scene && transform.parent == null) UnityHost.AddRoot(this);
            if (scene) UnityHost.Wake(this);
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform c in transform.children.ToList())
                foreach (GameObject g in c.gameObject.Hierarchy()) yield return g;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                if (_transform != null) { components.Remove(_transform); t.CopyLocal(_transform); t.TakeOver(_transform); }
                _transform = t;
                components.Insert(0, t);
            }
            else components.Add(c);
        }

        // ---- active state ----

        public bool activeSelf { get { return _activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        internal void SetActiveRaw(bool value) { _activeSelf = value; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!inScene || destroyed) return;
            if (!was && activeInHierarchy) UnityHost.Wake(this);
            else if (was && !activeInHierarchy) UnityHost.Sleep(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) Attach((Transform)Activator.CreateInstance(type, true));
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (inScene && activeInHierarchy) UnityHost.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go._activeSelf) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform c in go.transform.children) Collect(c.gameObject, type, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !((Component)(object)c).destroyed) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) UnityHost.Call(mb, methodName, value == null ? null : new[] { value });
        }

        // ---- find ----

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return UnityHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}
