// Stand-in for MoreMountains Tools' MMEventManager: a static event bus keyed by event name; listeners take nothing, an int, a string or an object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace MoreMountains.Tools
{
    public static class MMEventManager
    {
        // Per event name and listener type, the listeners in the order they started listening.
        static readonly Dictionary<(string, Type), List<Delegate>> listeners = new Dictionary<(string, Type), List<Delegate>>();

        public static void StartListening(string eventName, UnityAction listener) { Add(eventName, listener); }
        public static void StopListening(string eventName, UnityAction listener) { Remove(eventName, listener); }
        public static void TriggerEvent(string eventName) { foreach (var l in Listeners<UnityAction>(eventName)) l(); }

        public static void StartListeningIntEvent(string eventName, UnityAction<int> listener) { Add(eventName, listener); }
        public static void StopListeningIntEvent(string eventName, UnityAction<int> listener) { Remove(eventName, listener); }
        public static void TriggerIntEvent(string eventName, int value) { foreach (var l in Listeners<UnityAction<int>>(eventName)) l(value); }

        public static void StartListeningStringEvent(string eventName, UnityAction<string> listener) { Add(eventName, listener); }
        public static void StopListeningStringEvent(string eventName, UnityAction<string> listener) { Remove(eventName, listener); }

        public static void TriggerObjEvent(string eventName, object value) { foreach (var l in Listeners<UnityAction<object>>(eventName)) l(value); }

        static void Add<T>(string eventName, T listener) where T : Delegate
        {
            List<Delegate> list;
            if (!listeners.TryGetValue((eventName, typeof(T)), out list)) listeners[(eventName, typeof(T))] = list = new List<Delegate>();
            list.Add(listener);
        }

        static void Remove<T>(string eventName, T listener) where T : Delegate
        {
            List<Delegate> list;
            if (listeners.TryGetValue((eventName, typeof(T)), out list)) list.Remove(listener);
        }

        // A copy, so a listener may start or stop listening while the event is being triggered.
        static T[] Listeners<T>(string eventName) where T : Delegate
        {
            List<Delegate> list;
            return listeners.TryGetValue((eventName, typeof(T)), out list) ? list.Cast<T>().ToArray() : new T[0];
        }
    }
}
