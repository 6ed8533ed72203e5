using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Switches a pooled animal between its two uses in a level: shown trapped in a cage
	/// (SetAsAnimal: the cage's size for it, no physics, no collider, not moving, its character
	/// state reset) and ridden as a character (SetAsCharactor: its riding size, physics and collider
	/// back on, standing still until something moves it).
	/// </summary>
	public class AnimalAdapter : MonoBehaviour
	{
		public virtual void SetAsAnimal(Vector3 size)
		{
			SetSize(size);
			// The character's own reset, for animals whose OnEnable does not run it.
			gameObject.SendMessage("RestVariables");
			SetMoving(false);
		}

		public virtual void SetAsCharactor(Vector3 size)
		{
			SetSize(size);
			SetMoving(true);
		}

		/// <summary>Physics, collider and mover on or off; either way standing still.</summary>
		protected void SetMoving(bool on)
		{
			RigidbodyInterface body = GetComponent<RigidbodyInterface>();
			if (body != null)
			{
				body.Velocity = Vector3.zero;
				body.IsKinematic(!on);
				body.EnableBoxCollider(on);
			}
			MovingObject mover = GetComponent<MovingObject>();
			if (mover != null)
			{
				mover.SetSpeed(0f);
				mover.SetAccelerate(0f);
				mover.enabled = on;
			}
		}

		/// <summary>A zero size keeps the prefab's own.</summary>
		protected virtual void SetSize(Vector3 size)
		{
			if (size != Vector3.zero)
			{
				transform.localScale = size;
			}
		}
	}
}
