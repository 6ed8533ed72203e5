// Stand-in for the Unity engine's Object: names, instance ids, Instantiate (clones the hierarchy,
// references inside it point at the clones), Destroy at the end of the frame, DontDestroyOnLoad,
// FindObjectOfType(s). A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public int GetInstanceID() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, null, null); }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Unity's Instantiate makes a new copy of an asset such as a material or
            // ScriptableObject, but here any non-GameObject, non-Component original is returned
            // itself.
            if (source == null) return original;   // assets (sprites, clips...) are shared
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneObject(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var kv in map.ToList())
                if (kv.Key is Component oc) CopyFields(oc, (Component)kv.Value, map);
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, position.HasValue);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            copy.Place(parent == null ? true : parent.gameObject.inScene);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType(), false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveRaw(source.activeSelf);
            Transform st = source.transform, ct = copy.transform;
            ct.CopyLocal(st);
            foreach (Component comp in source.components)
            {
                if (comp is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                copy.Attach(nc);
                map[comp] = nc;
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneObject(child.gameObject, map);
                cc.transform.SetParentRaw(ct);
            }
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform) return;
            if (to is Behaviour b) b.SetEnabledRaw(((Behaviour)from).enabled);
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is ICloneHook h) h.Cloned(to, map);
        }

        internal static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && !t.IsGenericType && t.Namespace == "UnityEngine") return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object nv = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized) f.SetValue(nv, CopyValue(f.GetValue(v), map));
                return nv;
            }
            // A value of any other type, such as a Dictionary in a public field, ends up shared by
            // the original and the clone here; Unity does not serialize such types, so its clone
            // keeps whatever the new component's own field initializer gave.
            return v;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            UnityHost.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // A child object's root is marked here, whereas Unity warns that DontDestroyOnLoad
            // only works for root GameObjects or components on them, and does not apply it.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in UnityHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found.ToArray();
        }
    }

    /// <summary>Stand-in API: a component that has more to copy when it is cloned.</summary>
    internal interface ICloneHook { void Cloned(Component copy, Dictionary<object, object> map); }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
