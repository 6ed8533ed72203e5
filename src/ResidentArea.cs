/*
 * Treats Area as the size of a box centred on the transform and gives its world edges. Rotation
 * and scale are ignored.
 */
using UnityEngine;

namespace NORDEREN{
	public class ResidentArea : MonoBehaviour {
		public Vector3 Area;
	
		void Start () {
		}

		public float getLeft(){
			// For example, x 10 and Area.x 4 give left 8 and right 12.
			return transform.position.x - Area.x / 2;
		}

		public float getRight(){
			return transform.position.x + Area.x / 2;
		}

		public float getTop(){
			return transform.position.y + Area.y / 2;
		}

		public float getBottom(){
			return transform.position.y - Area.y / 2;
		}

		protected virtual void OnDrawGizmosSelected()
		{
			GUIStyle style = new GUIStyle ();

			// draw the move bounds
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube (Vector3.zero, Area);
		}
	}
}
