using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Base of the level's enemy characters (Enemy_Cage, EnemyPlane). Init runs once, in Start,
	/// and finds the animation, the mover and the collider on the same object; OnEnable, OnDisable
	/// and Update are hooks for pooled reuse. Abstract, so a Wounder's Enemy link is set only where
	/// a view names one.
	/// </summary>
	public abstract class EnemyCharactor : MonoBehaviour
	{
		protected AnimationInterface _animation;
		protected MovingObject _movingObj;
		protected BoxCollider2D _boxCollider2D;
		protected bool _isDead;

		protected virtual void Start()
		{
			Init();
		}

		protected virtual void Init()
		{
			_animation = GetComponent<AnimationInterface>();
			_movingObj = GetComponent<MovingObject>();
			_boxCollider2D = GetComponent<BoxCollider2D>();
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void Update()
		{
		}
	}
}
