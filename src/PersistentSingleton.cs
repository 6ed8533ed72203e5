/*
 * Gives each derived component type T one shared instance that survives scene loads. Instance
 * finds an existing T in the scene, or else creates a new GameObject with T added. Awake keeps the
 * first instance and destroys the GameObject of any later duplicate.
 */
using UnityEngine;

namespace NORDEREN
{
    public class PersistentSingleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// A static field on a generic class, so each closed type T has its own separate instance
        /// slot.
        /// </summary>
        protected static T _instance;
        public static T Instance
        {
            get 
            {
                if( _instance == null )
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if( _instance == null )
                    {
                        GameObject obj = new GameObject();
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
        
        protected virtual void Awake()
        {
            if( _instance == null )
            {
                _instance = this as T;
                DontDestroyOnLoad( transform.gameObject );
            }
            else
            {
                if( this != _instance )
                {
                    Destroy( gameObject );
                }
            }
        }
    }
}
