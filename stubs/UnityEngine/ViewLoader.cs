// Stand-in API, not Unity's: builds GameObjects from the plain view and scene files that take the
// place of Unity's prefabs and scenes (see DESIGN.md). An object is
//   {"name", "active", "tag", "layer", "rect", "position", "rotation", "scale",
//    "components": [{"type": "Name", "enabled": bool, <field>: <value>...}], "children": [...]}
// A key may also name a settable property where no field has the name (Text's "text").
// A field names an object by its path from the file's root ("Panel/Ok"), or holds an inline object;
// a JSON value given for a string field is kept as its text; a field named type or enabled is
// written "$type"/"$enabled". An unset serialized field of a
// GameObject/Transform/component type gets a new child carrying that component; unset art is a
// blank placeholder; unset arrays and lists are empty, as after Unity's deserialisation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class ViewLoader
    {
        static Dictionary<string, Type> types;
        const int AutoDepth = 2;

        public static Type ResolveType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] ts;
                    try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in ts.Where(t => typeof(Component).IsAssignableFrom(t)))
                    {
                        types[t.FullName] = t;
                        if (!types.ContainsKey(t.Name) || t.Namespace == "UnityEngine") types[t.Name] = t;
                    }
                }
            }
            if (types.TryGetValue(name, out Type found)) return found;
            types = null;   // an assembly loaded later may hold it
            throw new ArgumentException("view file names an unknown component type: " + name);
        }

        internal static GameObject LoadPrefab(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                return BuildTree(doc.RootElement);
        }

        internal static List<GameObject> LoadScene(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                return doc.RootElement.EnumerateArray().Select(BuildTree).ToList();
        }

        class Pending { public Component comp; public JsonElement spec; }

        static GameObject BuildTree(JsonElement spec)
        {
            var pending = new List<Pending>();
            GameObject root = Build(spec, null, pending);
            foreach (Pending p in pending) Fill(p.comp, p.spec, root, 0);
            return root;
        }

        static Type RectType { get { return typeof(Transform).Assembly.GetType("UnityEngine.RectTransform") ?? typeof(Transform); } }

        static bool IsUI(Type t) { return t.Namespace == "UnityEngine.UI" || t.Name == "Canvas" || t.Name == "RectTransform"; }

        static GameObject Build(JsonElement spec, Transform parent, List<Pending> pending)
        {
            var comps = spec.TryGetProperty("components", out JsonElement cs) ? cs.EnumerateArray().ToList() : new List<JsonElement>();
            var compTypes = comps.Select(c => ResolveType(c.GetProperty("type").GetString())).ToList();
            bool rect = Bool(spec, "rect", parent != null && parent.GetType() != typeof(Transform)) || compTypes.Any(IsUI);
            var go = new GameObject(Str(spec, "name", "GameObject"), rect ? RectType : typeof(Transform), false);
            if (parent != null) go.transform.SetParentRaw(parent);
            go.SetActiveRaw(Bool(spec, "active", true));
            go.tag = Str(spec, "tag", "Untagged");
            if (spec.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            Transform t = go.transform;
            if (spec.TryGetProperty("position", out JsonElement pos)) t.localPosition = (Vector3)Convert(pos, typeof(Vector3), null, null, 0);
            if (spec.TryGetProperty("rotation", out JsonElement rot)) t.localRotation = Quaternion.Euler((Vector3)Convert(rot, typeof(Vector3), null, null, 0));
            if (spec.TryGetProperty("scale", out JsonElement sc)) t.localScale = (Vector3)Convert(sc, typeof(Vector3), null, null, 0);
            for (int i = 0; i < comps.Count; i++)
            {
                Component c = go.AddComponent(compTypes[i]);
                if (c is Behaviour b && comps[i].TryGetProperty("enabled", out JsonElement en)) b.SetEnabledRaw(en.GetBoolean());
                pending.Add(new Pending { comp = c, spec = comps[i] });
            }
            if (spec.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Build(child, go.transform, pending);
            return go;
        }

        static void Fill(Component comp, JsonElement spec, GameObject root, int depth)
        {
            foreach (FieldInfo f in Object.SerializedFields(comp.GetType()))
            {
                string key = f.Name == "type" || f.Name == "enabled" ? "$" + f.Name : f.Name;
                if (spec.ValueKind == JsonValueKind.Object && spec.TryGetProperty(key, out JsonElement v))
                    f.SetValue(comp, Convert(v, f.FieldType, comp, root, depth));
                else if (f.GetValue(comp) == null)
                    f.SetValue(comp, Default(f.FieldType, f.Name, comp, root, depth));
            }
            if (spec.ValueKind != JsonValueKind.Object) return;
            foreach (JsonProperty p in spec.EnumerateObject())
            {
                // a settable property of a UI or engine part (Text's "text", "anchoredPosition"...), where no field has the name
                if (p.Name == "type" || p.Name == "enabled" || comp.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) continue;
                PropertyInfo pi = comp.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == p.Name);
                if (pi != null && pi.CanWrite && pi.GetIndexParameters().Length == 0 && !new[] { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) }.Contains(pi.DeclaringType))
                    pi.SetValue(comp, Convert(p.Value, pi.PropertyType, comp, root, depth));
            }
        }

        static object Default(Type t, string name, Component owner, GameObject root, int depth)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType && !t.IsAbstract) return Activator.CreateInstance(t);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                return depth < AutoDepth && CanAuto(t) ? AutoChild(t, name, owner, root, depth) : null;
            if (typeof(Object).IsAssignableFrom(t)) return t.IsAbstract ? null : Placeholder(t, name);
            if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(t);
            return null;
        }

        static bool CanAuto(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return false;
            for (Type b = t; b != null; b = b.BaseType)
                if (b.IsGenericType && b.Name.Contains("Singleton")) return false;
            return true;
        }

        static object AutoChild(Type t, string name, Component owner, GameObject root, int depth)
        {
            bool rect = owner.transform.GetType() != typeof(Transform) || IsUI(t);
            var go = new GameObject(name, rect ? RectType : typeof(Transform), false);
            go.transform.SetParentRaw(owner.transform);
            if (t == typeof(GameObject)) return go;
            Component c = go.AddComponent(t);
            if (!(c is Transform)) Fill(c, default(JsonElement), root, depth + 1);
            return c;
        }

        /// <summary>A blank asset (sprite, texture, clip...) standing in for missing art.</summary>
        public static Object Placeholder(Type t, string name)
        {
            if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        static object Convert(JsonElement v, Type t, Component owner, GameObject root, int depth)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt32()) : Enum.Parse(t, v.GetString());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(), t, CultureInfo.InvariantCulture);
            if (t == typeof(LayerMask))
                return v.ValueKind == JsonValueKind.Number ? (LayerMask)v.GetInt32() : (LayerMask)LayerMask.GetMask(v.EnumerateArray().Select(e => e.GetString()).ToArray());
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect) || t == typeof(Quaternion))
            {
                float[] n = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                float At(int i, float d) { return i < n.Length ? n[i] : d; }
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (t == typeof(Color)) return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
                // Read as three Euler angles in degrees, in Unity's z, x, y order through
                // Quaternion.Euler, whereas Unity's own scene files store the four quaternion
                // components.
                if (t == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
            }
            if (t == typeof(AnimationCurve))
                return new AnimationCurve(v.EnumerateArray().Select(k => { float[] n = k.EnumerateArray().Select(e => e.GetSingle()).ToArray(); return n.Length >= 4 ? new Keyframe(n[0], n[1], n[2], n[3]) : new Keyframe(n[0], n[1]); }).ToArray());
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(e => Convert(e, t.GetElementType(), owner, root, depth)).ToList();
                Array a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0], owner, root, depth));
                return list;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go;
                if (v.ValueKind == JsonValueKind.Object)
                {
                    var pending = new List<Pending>();
                    go = Build(v, owner.transform, pending);
                    foreach (Pending p in pending) Fill(p.comp, p.spec, root, depth);
                }
                else
                {
                    string path = v.GetString();
                    Transform found = path == "" || path == "." ? root.transform : root.transform.Find(path);
                    if (found == null) throw new ArgumentException("view file: no object at path '" + path + "' under " + root.name);
                    go = found.gameObject;
                }
                if (t == typeof(GameObject)) return go;
                Component c = go.GetComponent(t);
                if (c == null) throw new ArgumentException("view file: " + go.name + " has no " + t.Name);
                return c;
            }
            // Any asset reference yields a blank placeholder named by the given string, or by the
            // type name, never the real asset that a Unity reference would point at.
            if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, v.ValueKind == JsonValueKind.String ? v.GetString() : t.Name);
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = Activator.CreateInstance(t);
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    FieldInfo f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (f == null) throw new ArgumentException("view file: " + t.Name + " has no field " + p.Name);
                    f.SetValue(o, Convert(p.Value, f.FieldType, owner, root, depth));
                }
                return o;
            }
            throw new ArgumentException("view file: can't read " + v.GetRawText() + " as " + t.Name);
        }

        static string Str(JsonElement e, string name, string d) { return e.TryGetProperty(name, out JsonElement v) ? v.GetString() : d; }
        static bool Bool(JsonElement e, string name, bool d) { return e.TryGetProperty(name, out JsonElement v) ? v.GetBoolean() : d; }
    }
}
