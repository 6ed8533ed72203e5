/*
 * Keeps its GameObject alive across scene loads once Start runs.
 */
using UnityEngine;

namespace NORDEREN
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        protected virtual void Start()
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
