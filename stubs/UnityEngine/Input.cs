// Stand-in for Unity's Input, fed by UnityHost: the named virtual buttons the code polls (press and
// release: GetButtonDown/GetButtonUp are true for the one frame after).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }

        // ---- fed by UnityHost ----

        internal static void PressButton(string name) { held.Add(name); nextDown.Add(name); }
        internal static void ReleaseButton(string name) { held.Remove(name); nextUp.Add(name); }

        /// <summary>At the start of each frame: what was pressed or released since the last frame shows for this one.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(nextDown); nextDown.Clear();
            up.Clear(); up.UnionWith(nextUp); nextUp.Clear();
        }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear();
        }
    }
}
