/*
 * Each frame, keeps a UI element over a world target: the target's position is projected to screen
 * space with the main camera, shifted by the pixel offsets, and its local rotation copied.
 */
using UnityEngine;

namespace NORDEREN
{
    public class FollowUIItem : MonoBehaviour {

        public float xOffset;
        public float yOffset;
        public RectTransform recTransform;
        public Transform target;

        // Use this for initialization
        void Start () {
		
        }
	
        // Update is called once per frame
        void Update () {
            if (recTransform == null)
            {
                return;
            }
            if (target == null)
            {
                return;
            }

            Vector2 pos = Camera.main.WorldToScreenPoint(target.transform.position);
            recTransform.position = pos + new Vector2(xOffset, yOffset);
            recTransform.localRotation = target.transform.localRotation;
        }
    }
}
