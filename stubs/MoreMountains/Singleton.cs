// Stand-in for MoreMountains Tools' Singleton<T>: a scene component found or created on first use; unlike PersistentSingleton it is not kept across scene loads.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        static T _instance;

        /// <summary>The instance set by Awake; else the one in the scene; else a new GameObject carrying T.</summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null) _instance = new GameObject().AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake() { _instance = this as T; }
    }
}
