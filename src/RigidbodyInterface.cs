using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// The character's physics in one place: its Rigidbody2D and BoxCollider2D on the same object.
	/// Forces are impulses (a force of 20 up adds 20 units a second to the upward speed); velocity
	/// is read and set as a Vector3 whose z is always 0. Missing parts read as zero and ignore
	/// changes.
	/// </summary>
	public class RigidbodyInterface : MonoBehaviour
	{
		protected Rigidbody2D _rigidbody2D;
		protected BoxCollider2D _boxCollider2D;

		// Found on first use, so other components may use this before its own Awake has run.
		public Rigidbody2D InternalRigidBody2D
		{
			get
			{
				if (_rigidbody2D == null)
				{
					_rigidbody2D = GetComponent<Rigidbody2D>();
				}
				return _rigidbody2D;
			}
		}

		public BoxCollider2D InternalBoxCollider2D
		{
			get
			{
				if (_boxCollider2D == null)
				{
					_boxCollider2D = GetComponent<BoxCollider2D>();
				}
				return _boxCollider2D;
			}
		}

		public Vector3 Velocity
		{
			get
			{
				return InternalRigidBody2D != null ? (Vector3)InternalRigidBody2D.velocity : Vector3.zero;
			}
			set
			{
				if (InternalRigidBody2D != null)
				{
					InternalRigidBody2D.velocity = value;
				}
			}
		}

		public virtual void AddForce(Vector3 force)
		{
			if (InternalRigidBody2D != null)
			{
				InternalRigidBody2D.AddForce(force, ForceMode2D.Impulse);
			}
		}

		/// <summary>
		/// A kinematic body is moved only by code: gravity and forces leave it alone.
		/// </summary>
		public virtual void IsKinematic(bool status)
		{
			if (InternalRigidBody2D != null)
			{
				InternalRigidBody2D.isKinematic = status;
			}
		}

		public virtual void EnableBoxCollider(bool status)
		{
			if (InternalBoxCollider2D != null)
			{
				InternalBoxCollider2D.enabled = status;
			}
		}

		public virtual void IsTriggerBoxCollider(bool status)
		{
			if (InternalBoxCollider2D != null)
			{
				InternalBoxCollider2D.isTrigger = status;
			}
		}
	}
}
