// Stand-in for UnityEngine.Events: UnityAction and UnityEvent at the arities the files use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Serializable so that a clone gets its own event; listeners added at run time are not copied, as in Unity.</summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}
