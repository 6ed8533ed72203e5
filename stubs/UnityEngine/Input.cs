// Stand-in for Unity's Input, fed by UnityHost: the named virtual buttons the code polls (press and
// release: GetButtonDown/GetButtonUp are true for the one frame after), and the pointer of a host
// tap as mouse button 0 and one touch (down for one frame, released the next).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
        static bool pointerHeld, pointerDown, pointerUp, nextPointerDown, nextPointerUp;

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && pointerHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && pointerUp; }

        public static int touchCount { get { return pointerHeld || pointerUp ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            return new Touch { position = mousePosition, tapCount = 1, phase = pointerDown ? TouchPhase.Began : pointerUp ? TouchPhase.Ended : TouchPhase.Stationary };
        }

        // ---- fed by UnityHost ----

        internal static void PressButton(string name) { held.Add(name); nextDown.Add(name); }
        internal static void ReleaseButton(string name) { held.Remove(name); nextUp.Add(name); }

        internal static void PressPointer(Vector2 p) { mousePosition = p; pointerHeld = true; nextPointerDown = true; }
        internal static void ReleasePointer(Vector2 p) { mousePosition = p; pointerHeld = false; nextPointerUp = true; }

        /// <summary>At the start of each frame: what was pressed or released since the last frame shows for this one.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(nextDown); nextDown.Clear();
            up.Clear(); up.UnionWith(nextUp); nextUp.Clear();
            pointerDown = nextPointerDown; pointerUp = nextPointerUp;
            nextPointerDown = nextPointerUp = false;
        }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear();
            pointerHeld = pointerDown = pointerUp = nextPointerDown = nextPointerUp = false;
        }
    }
}
