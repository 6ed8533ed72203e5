// Stand-in for Unity's yield instructions and coroutine handles, run by UnityHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Yield instructions here only hold data: WaitForSeconds keeps its seconds, and a Coroutine
    /// keeps its owner, a stack of nested enumerators, its wait and whether it finished.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float _progress;
        internal Action onActivate;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : _progress; } }
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float waitUntil;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }
    }
}
