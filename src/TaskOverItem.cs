/*
 * Holds a completion marker and a prize label for a finished-task entry; it has no behavior of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class TaskOverItem : MonoBehaviour
    {
        public GameObject completeSign;
        public Text prize;
        // Use this for initialization
        void Start()
        {

        }
    }
}
