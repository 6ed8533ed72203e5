// Stand-in API, not Unity's: the host that runs the engine here. It keeps the scene's objects,
// runs the frame loop on simulated time (Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/
// OnDisable/OnDestroy by reflection, coroutines, Invoke, end-of-frame Destroy), plays the host's
// input (click a button or pointer handler by its object path, drag it, tap the screen, press and
// release the virtual buttons), and reads the start program's commands from stdin.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>Simulated seconds per frame (FixedUpdate runs once a frame).</summary>
        public static float FrameStep = 0.02f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        /// <summary>Hooks of the other stand-ins: physics each fixed step, tweens and timers each frame.</summary>
        public static event Action FixedStep, FrameEnd;
        /// <summary>A host tap at a screen point, sent between the frame it went down and the frame it comes up (Lean's taps).</summary>
        public static event Action<Vector2> Tapped;

        class Invocation { public MonoBehaviour target; public string method; public float due; }

        // ---- the scene ----

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Every object in the scene, roots first and then depth first, active or not.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject r in roots.ToList())
                if (!r.destroyed)
                    foreach (GameObject g in r.Hierarchy()) if (!g.destroyed) yield return g;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in SceneObjects().ToList())
                if (go.activeInHierarchy && !go.destroyed)
                    foreach (Component c in go.components.ToList())
                        if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed && !Doomed(mb)) yield return mb;
        }

        /// <summary>Queued for destruction by now: as in Unity, such a behaviour gets no Start and no Update.</summary>
        static bool Doomed(MonoBehaviour mb)
        {
            foreach (var kv in destroyQueue)
                if (kv.Value <= Time.time && (kv.Key == mb || kv.Key is GameObject g && g.Hierarchy().Contains(mb.gameObject))) return true;
            return false;
        }

        /// <summary>Awake and OnEnable for what became active, as Unity does on load, AddComponent and SetActive(true).</summary>
        internal static void Wake(GameObject go)
        {
            foreach (GameObject g in go.Hierarchy().ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            Call(mb, "OnEnable", null);
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (GameObject g in go.Hierarchy().ToList())
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        coroutines.RemoveAll(k => k.owner == mb);
                        if (mb.enabled) Call(mb, "OnDisable", null);
                    }
        }

        internal static void EnabledChanged(Behaviour b, bool on)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (on) Wake(mb);
            else if (mb.awoken) Call(mb, "OnDisable", null);
        }

        // ---- messages ----

        /// <summary>Calls a message on a behaviour by name, as Unity does: any visibility, the most derived one.</summary>
        public static object Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static MethodInfo Find(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
            return methods[key] = found;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); co.finished = true; return co; }
            Step(co);
            if (!co.finished) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.finished = true; coroutines.Remove(co); }
        }

        /// <summary>Runs the coroutine until its next wait.</summary>
        static void Step(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; }
                if (y is Coroutine inner && inner.finished) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                co.waitingFor = y;
                if (y is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                return;
            }
            co.finished = true;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            // WaitForFixedUpdate resumes here in the same pass as a null yield, after Update,
            // whereas Unity resumes it right after the physics step that follows FixedUpdate.
            if (w == null || w is WaitForFixedUpdate) return true;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is Coroutine inner) return inner.finished;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.finished || co.owner.destroyed || !Ready(co, endOfFrame)) continue;
                Step(co);
                if (co.finished) coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb) { invokes.RemoveAll(i => i.target == mb); }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.target.destroyed) Call(i.target, i.method, null);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.Hierarchy().ToList();
                if (go.inScene && go.activeInHierarchy) Sleep(go);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList()) Finish(c);
                foreach (GameObject g in all) g.destroyed = true;
                if (go.transform.parent != null) go.transform.SetParentRaw(null);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(k => k.owner == mb);
                invokes.RemoveAll(i => i.target == mb);
                if (mb.awoken) Call(mb, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        /// <summary>Unloads the scene's objects, except those kept by DontDestroyOnLoad, and places the new ones.</summary>
        internal static void SwapScene(List<GameObject> sceneRoots)
        {
            foreach (GameObject r in roots.ToList()) if (!r.keepOnLoad) DestroyNow(r);
            foreach (GameObject r in sceneRoots) foreach (GameObject g in r.Hierarchy()) g.inScene = true;
            foreach (GameObject r in sceneRoots) AddRoot(r);
            foreach (GameObject r in sceneRoots) Wake(r);
        }

        // ---- the frame loop ----

        public static void Frame()
        {
            WWW.WaitAll();
            Input.BeginFrame();
            // Every frame lasts exactly FrameStep of simulated time here, however long it really
            // took, where Unity measures each frame; this keeps runs repeatable.
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameStep;
            Time.frameCount++;

            // Loading runs at a fixed pace here: progress rises 0.3 a frame up to its cap of 0.9,
            // so a load that starts at zero and may activate finishes on its third frame whatever
            // its size, while in Unity the time depends on the load.
            foreach (AsyncOperation op in operations.ToList()) { op._progress = Mathf.Min(0.9f, op._progress + 0.3f); if (op._progress >= 0.9f && op.allowSceneActivation) { operations.Remove(op); op.onActivate(); op.isDone = true; } }

            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                    if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled && !Doomed(mb)) { mb.started = true; Call(mb, "Start", null); }
            }

            if (Time.deltaTime > 0)
            {
                foreach (MonoBehaviour mb in Live()) Call(mb, "FixedUpdate", null);
                FixedStep?.Invoke();
            }
            foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "Update", null);
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Live()) if (mb.started) Call(mb, "LateUpdate", null);
            FrameEnd?.Invoke();
            RunCoroutines(true);

            foreach (var kv in destroyQueue.Where(kv => kv.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(kv);
                DestroyNow(kv.Key);
            }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float s) { RunFrames(Mathf.CeilToInt(s / FrameStep)); }

        /// <summary>Destroys every object and clears the loop's state and the simulated clock (tests).</summary>
        public static void Reset()
        {
            WWW.WaitAll();
            foreach (GameObject r in roots.ToList()) DestroyNow(r);
            roots.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); operations.Clear();
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            // The fixed seed makes Random repeat the same sequence after every Reset; Unity seeds
            // it differently on each start.
            Random.InitState(12345);
            lock (Debug.Errors) Debug.Errors.Clear();
            Input.Clear();
        }

        // ---- host input ----

        /// <summary>The active object at a path of names from a scene root ("Canvas/Panel/Ok"); a step
        /// NAME#N takes the N-th active object of that name among its siblings (1 the first).</summary>
        public static GameObject FindPath(string path)
        {
            return Walk(roots.Where(r => !r.destroyed).Select(r => r.transform).ToList(), path.Trim().Trim('/').Split('/'), 0);
        }

        static GameObject Walk(List<Transform> siblings, string[] parts, int i)
        {
            string name = parts[i];
            int hash = name.LastIndexOf('#'), n = 0;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
            var matches = siblings.Where(t => t.name == name && t.gameObject.activeSelf).ToList();
            if (n > 0) matches = matches.Skip(n - 1).Take(1).ToList();
            foreach (Transform t in matches)
            {
                GameObject go = i == parts.Length - 1 ? t.gameObject : Walk(t.children.ToList(), parts, i + 1);
                if (go != null) return go;
            }
            return null;
        }

        /// <summary>The handlers of T on the object or, failing that, on its nearest parent that has some, as Unity's event system looks.</summary>
        static List<T> Handlers<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                var found = t.gameObject.components.Where(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
                if (found.Count > 0) return found;
            }
            return new List<T>();
        }

        static void OnUI(Action send)
        {
            EventSystem.pointerOnUI = true;
            try { send(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EventSystem.pointerOnUI = false; }
        }

        /// <summary>Clicks the object at the path: its Button fires onClick, its pointer-click handlers run. Null, or what stopped it.</summary>
        public static string Click(string path)
        {
            GameObject go = FindPath(path);
            if (go == null) return "no active object at " + path;
            var handlers = Handlers<IPointerClickHandler>(go);
            if (handlers.Count == 0) return "nothing to click at " + path;
            if (handlers.All(h => h is UI.Selectable s && !s.interactable)) return "not interactable: " + path;
            // No raycast is done here: the handlers run even if another object covers this one,
            // while Unity delivers a click only to the topmost raycast target under the pointer.
            var e = new PointerEventData(EventSystem.current) { position = go.transform.position };
            OnUI(() => { foreach (IPointerClickHandler h in handlers) h.OnPointerClick(e); });
            return null;
        }

        /// <summary>Drags the object at the path by (dx, dy) screen pixels: begin, one drag, end. Null, or what stopped it.</summary>
        public static string Drag(string path, float dx, float dy)
        {
            GameObject go = FindPath(path);
            if (go == null) return "no active object at " + path;
            GameObject target = null;
            for (Transform t = go.transform; t != null && target == null; t = t.parent)
                if (t.gameObject.components.Any(c => c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler)) target = t.gameObject;
            if (target == null) return "nothing to drag at " + path;
            Vector2 start = go.transform.position, delta = new Vector2(dx, dy);
            var e = new PointerEventData(EventSystem.current) { position = start };
            OnUI(() =>
            {
                // Begin, drag and end all run within this one call, with no frame in between and
                // no drag threshold; in Unity they span frames as the pointer moves.
                foreach (var h in Handlers<IBeginDragHandler>(target)) h.OnBeginDrag(e);
                e.position = start + delta; e.delta = delta;
                foreach (var h in Handlers<IDragHandler>(target)) h.OnDrag(e);
                foreach (var h in Handlers<IEndDragHandler>(target)) h.OnEndDrag(e);
            });
            return null;
        }

        /// <summary>A touch at a screen point on the game world: a frame, then the tap (Tapped) and one more frame.</summary>
        public static void Tap(float x, float y)
        {
            var p = new Vector2(x, y);
            Frame();
            try { Tapped?.Invoke(p); } catch (Exception e) { Debug.LogException(e); }
            Frame();
        }

        /// <summary>Holds a virtual button (Input.GetButton); GetButtonDown is true for the next frame.</summary>
        public static void Press(string button) { Input.PressButton(button); }
        /// <summary>Lets a virtual button go; GetButtonUp is true for the next frame.</summary>
        public static void Release(string button) { Input.ReleaseButton(button); }

        // ---- the screen and the stdin loop ----

        /// <summary>The active objects, indented by depth, with the text that each shows.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject r in roots.ToList()) Describe(r, 0, sb);
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf || go.destroyed) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.components)
            {
                PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.PropertyType == typeof(string) && (!(c is Behaviour b) || b.enabled))
                    sb.Append(" \"").Append((string)p.GetValue(c)).Append('"');
                if (c is UI.Image img && img.sprite != null) sb.Append(" [").Append(img.sprite.name).Append(']');
            }
            sb.AppendLine();
            foreach (Transform t in go.transform.children.ToList()) Describe(t.gameObject, depth + 1, sb);
        }

        /// <summary>Runs one command of the start program; false once it says quit.</summary>
        public static bool Command(string line, TextWriter output)
        {
            string[] a = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return true;
            string arg = a.Length > 1 ? a[1].Trim() : "";
            switch (a[0])
            {
                case "frames": RunFrames(int.Parse(arg)); break;
                case "seconds": RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "screen": output.Write(Screen()); break;
                case "click":
                    {
                        string error = Click(arg);
                        if (error != null) { output.WriteLine("click: " + error); return true; }
                        break;
                    }
                case "drag":
                    {
                        string[] d = arg.Split(' ');
                        string error = d.Length < 3 ? "usage: drag PATH DX DY" : Drag(string.Join(" ", d.Take(d.Length - 2)),
                            float.Parse(d[d.Length - 2], CultureInfo.InvariantCulture), float.Parse(d[d.Length - 1], CultureInfo.InvariantCulture));
                        if (error != null) { output.WriteLine("drag: " + error); return true; }
                        break;
                    }
                case "tap":
                    {
                        string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                        break;
                    }
                case "press": Press(arg); break;
                case "release": Release(arg); break;
                case "button": Press(arg); Frame(); Release(arg); Frame(); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + line); return true;
            }
            output.WriteLine("ok " + a[0] + " (frame " + Time.frameCount + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + ")");
            return true;
        }

        public static void RunStdin(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Command(line, output)) break;
        }
    }
}
