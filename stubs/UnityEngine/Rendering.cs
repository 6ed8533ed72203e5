// Stand-in for Unity's renderers (Renderer, SpriteRenderer, MeshRenderer), Material, QualitySettings
// and the editor's drawing helpers (Gizmos, GUIStyle). State only: what was set; nothing is drawn.
// A renderer's bounds are its object's position and scale around a one-unit box (a blank sprite
// is 100 pixels at 100 a unit).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps the values set by name; a new material has a white _Color, as sprite shaders do.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object> { { "_Color", Color.white } };

        public Vector2 mainTextureOffset;
        public Color color { get { return (Color)values["_Color"]; } set { values["_Color"] = value; } }
        public bool HasProperty(string name) { return values.ContainsKey(name); }
        public void SetFloat(string name, float value) { values[name] = value; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material _material;

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material { get { return _material ?? (_material = new Material { name = name + " (Instance)" }); } set { _material = value; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), 0));
            }
        }

        internal virtual Vector2 LocalSize { get { return Vector2.one; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Vector2 LocalSize
        {
            get { return sprite == null ? Vector2.zero : new Vector2(sprite.rect.width, sprite.rect.height) / sprite.pixelsPerUnit; }
        }
    }

    public class MeshRenderer : Renderer { }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
    }

    /// <summary>Draws only in the editor: nothing here.</summary>
    public static class Gizmos
    {
        public static Matrix4x4 matrix;
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class GUIStyle { }
}
