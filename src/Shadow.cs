using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// A character's shadow: it stays on the ground under its parent (the first Ground collider
	/// within MaxHeight below) and shrinks as the parent rises, down to MinScale at MaxHeight; with
	/// no ground below it keeps its last place. SetActive shows or hides it.
	/// </summary>
	public class Shadow : MonoBehaviour
	{
		public float MaxHeight = 10f;
		public float MinScale = 0.3f;

		protected Vector3 _initScale = Vector3.one;

		void Awake()
		{
			_initScale = transform.localScale;
		}

		void LateUpdate()
		{
			Transform owner = transform.parent;
			if (owner == null)
			{
				return;
			}
			RaycastHit2D hit = Physics2D.Raycast(owner.position, Vector2.down, MaxHeight, 1 << LayerMask.NameToLayer("Ground"));
			if (!hit)
			{
				return;
			}
			transform.position = new Vector3(owner.position.x, hit.point.y, transform.position.z);
			float ratio = Mathf.Lerp(1f, MinScale, hit.distance / MaxHeight);
			transform.localScale = _initScale * ratio;
		}

		public void SetActive(bool value)
		{
			if (gameObject.activeSelf != value)
			{
				gameObject.SetActive(value);
			}
		}
	}
}
