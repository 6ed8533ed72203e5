using UnityEngine;

namespace NORDEREN
{
    /// <summary>
    /// Sets z from height so that objects higher on screen are placed further back. For example, y
    /// = 5 with BaseY 0 and rate 0.1 gives z = 0.5.
    /// </summary>
    public class DisplayOrderByY : MonoBehaviour
    {
        public float BaseY = 0;
        public float orderRate = 0.1f;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            float directY = transform.position.y - BaseY;
            float z = directY * orderRate;
            transform.position = new Vector3(transform.position.x, transform.position.y, z);
        }   
    }  
}
