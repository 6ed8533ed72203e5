// Stand-in for Unity's Camera (orthographic: the maths between world, viewport and screen points from
// its transform, orthographicSize and aspect), RenderTexture, Plane and GeometryUtility (frustum
// planes of an orthographic camera, the box test). Nothing is drawn: Render leaves the target blank.
using System;
using System.Linq;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public RenderTexture targetTexture;
        float _aspect = -1;

        /// <summary>The first enabled camera tagged MainCamera, or else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>Width over height of the target (the screen), unless set.</summary>
        public float aspect { get { return _aspect > 0 ? _aspect : pixelWidth / (float)pixelHeight; } set { _aspect = value; } }

        /// <summary>Nothing is drawn here: the target texture stays blank.</summary>
        public void Render() { }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographicSize, w = h * aspect;
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * w, (v.y - 0.5f) * 2 * h, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / (2 * w) + 0.5f, l.y / (2 * h) + 0.5f, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        }
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

        public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(normal, p) + distance; }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near, far: the box an orthographic camera sees, normals inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, r = t.rotation * Vector3.right, u = t.rotation * Vector3.up, f = t.rotation * Vector3.forward;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[]
            {
                new Plane(r, p - r * w), new Plane(-r, p + r * w),
                new Plane(u, p - u * h), new Plane(-u, p + u * h),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        /// <summary>False when the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane pl in planes)
            {
                Vector3 c = bounds.center, e = bounds.extents, n = pl.normal;
                Vector3 far = new Vector3(c.x + (n.x >= 0 ? e.x : -e.x), c.y + (n.y >= 0 ? e.y : -e.y), c.z + (n.z >= 0 ? e.z : -e.z));
                if (pl.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }
}
