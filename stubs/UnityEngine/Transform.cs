// Stand-in for Unity's Transform: local position/rotation/scale, the parent chain and its world
// values, children by index and by path.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal virtual void CopyLocal(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }

        internal void TakeOver(Transform old)
        {
            foreach (Transform c in old.children) c._parent = this;
            children.AddRange(old.children);
            old.children.Clear();
            if (old._parent != null) { int i = old._parent.children.IndexOf(old); old._parent.children[i] = this; _parent = old._parent; }
        }

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal void SetParentRaw(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasRoot = _parent == null;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (p == null) { if (gameObject.inScene) UnityHost.AddRoot(gameObject); }
            else if (wasRoot) UnityHost.RemoveRoot(gameObject);
            if (p != null && gameObject.inScene != p.gameObject.inScene) gameObject.Place(p.gameObject.inScene);
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>
        /// Scales multiply axis by axis down the chain and ignore the parents' rotations, so under
        /// a rotated parent with unequal scale the lossyScale, TransformPoint and
        /// InverseTransformPoint here differ from Unity's, which come from the full matrix.
        /// </summary>
        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

        public void Translate(Vector3 t) { position += rotation * t; }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : rotation * t; }
        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }

        /// <summary>
        /// On a root object this does nothing here, while Unity reorders it among the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int i) { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Insert(Mathf.Clamp(i, 0, _parent.children.Count), this); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a descendant by a path of names ("a/b/c"), active or not.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }
    }

    public enum Space { World, Self }
}
