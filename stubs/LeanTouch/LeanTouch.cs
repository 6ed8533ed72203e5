// Stand-in for the Lean Touch library (namespace Lean.Touch): LeanFinger and
// LeanSelectableBehaviour, fed by the host's taps (UnityHost.Tapped). A tap at a screen point is
// turned into a world point by Camera.main; it selects the active LeanSelectableBehaviour whose own
// enabled 2D collider holds that point (OnSelect), and the one selected before, if another, is
// deselected (OnDeselect). A tap that hits none deselects the current one.
using System.Linq;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        /// <summary>Where the finger touched, in screen pixels.</summary>
        public Vector2 ScreenPosition;
    }

    public class LeanSelectableBehaviour : MonoBehaviour
    {
        static LeanSelectableBehaviour selected;

        static LeanSelectableBehaviour() { UnityHost.Tapped += OnTap; }

        protected virtual void OnSelect(LeanFinger finger) { }
        protected virtual void OnDeselect() { }

        static void OnTap(Vector2 screen)
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 w = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
            LeanSelectableBehaviour hit = FindObjectsOfType<LeanSelectableBehaviour>().FirstOrDefault(s => s.enabled &&
                s.GetComponents<Collider2D>().Any(c => c.enabled && c.bounds.Contains(new Vector3(w.x, w.y, c.bounds.center.z))));
            LeanSelectableBehaviour before = selected;
            selected = hit;
            if (before != null && before != hit) before.OnDeselect();
            if (hit != null) hit.OnSelect(new LeanFinger { ScreenPosition = screen });
        }
    }
}
