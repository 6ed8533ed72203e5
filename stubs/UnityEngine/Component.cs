// Stand-in for Unity's Component, Behaviour and MonoBehaviour. Messages (Awake, Start, Update...)
// are found and called by reflection by UnityHost; coroutines and Invoke run on its frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string t) { return gameObject.tag == t; }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject != null && gameObject.inScene && gameObject.activeInHierarchy && !destroyed)
                    UnityHost.EnabledChanged(this, value);
            }
        }

        internal void SetEnabledRaw(bool value) { _enabled = value; }

        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return UnityHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine((IEnumerator)UnityHost.Call(this, methodName, new[] { value })); }
        public void StopCoroutine(IEnumerator routine) { UnityHost.StopCoroutines(this, c => c.Runs(routine)); }
        public void StopAllCoroutines() { UnityHost.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { UnityHost.Invoke(this, methodName, time); }
        public void CancelInvoke() { UnityHost.CancelInvoke(this); }

        public static void print(object message) { Debug.Log(message); }
    }
}
