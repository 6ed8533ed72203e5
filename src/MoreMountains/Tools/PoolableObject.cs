using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// An object handed out by a pooler. Destroy returns it to its pool by deactivating it.
	/// </summary>
	public class PoolableObject : MonoBehaviour
	{
		/// <summary>
		/// Back to the pool: the object stays where it is in the hierarchy, inactive.
		/// </summary>
		public virtual void Destroy()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The object's extent in the world: its own 2D collider or renderer, else everything its
		/// active children cover, else a point at its position.
		/// </summary>
		public virtual Bounds GetBounds()
		{
			Collider2D ownCollider = GetComponent<Collider2D>();
			if (ownCollider != null && ownCollider.enabled)
			{
				return ownCollider.bounds;
			}
			Renderer ownRenderer = GetComponent<Renderer>();
			if (ownRenderer != null)
			{
				return ownRenderer.bounds;
			}

			bool found = false;
			Bounds result = new Bounds(transform.position, Vector3.zero);
			foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
			{
				if (!c.enabled) continue;
				if (found) result.Encapsulate(c.bounds); else result = c.bounds;
				found = true;
			}
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				if (found) result.Encapsulate(r.bounds); else result = r.bounds;
				found = true;
			}
			return result;
		}
	}
}
