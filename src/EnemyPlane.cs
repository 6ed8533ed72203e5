using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
	/// <summary>
	/// One plane of a PlaneGroup. It flies in a straight line to the point MoveTo gives (at
	/// MoveSpeed units a second) and calls back on arrival; Warning flashes its Warning child for
	/// the given time and calls back with the index it was given; Attack drops Bullet copies one
	/// every AttackInterval seconds and calls back after the last one. BreakAttack drops any attack
	/// or warning in progress without calling back; a later MoveTo still works, so the group can
	/// fly its planes out.
	/// </summary>
	public class EnemyPlane : EnemyCharactor
	{
		public float MoveSpeed = 5f;
		public GameObject Bullet;
		public Vector3 BulletOffset;
		public float AttackInterval = 0.3f;
		public float BulletLifeTime = 5f;

		protected bool _moving;
		protected Vector3 _moveTarget;
		protected UnityAction _onMoveEnd;

		protected int _attackLeft;
		protected float _attackTimer;
		protected UnityAction _onAttackEnd;

		protected bool _break;

		protected override void OnEnable()
		{
			_break = false;
			_attackLeft = 0;
			_onAttackEnd = null;
		}

		public virtual void MoveTo(Vector3 position, UnityAction onArrive)
		{
			_moveTarget = position;
			_onMoveEnd = onArrive;
			_moving = true;
		}

		public virtual void Warning(int index, float warningTime, UnityAction<int> onWarnEnd)
		{
			if (_break)
			{
				return;
			}
			Warning warning = GetComponentInChildren<Warning>();
			if (warning != null)
			{
				warning.SetWarning(index, warningTime, onWarnEnd);
			}
			else
			{
				StartCoroutine(WarnWithoutEffect(index, warningTime, onWarnEnd));
			}
		}

		IEnumerator WarnWithoutEffect(int index, float warningTime, UnityAction<int> onWarnEnd)
		{
			yield return new WaitForSeconds(warningTime);
			if (!_break && onWarnEnd != null)
			{
				onWarnEnd(index);
			}
		}

		public virtual void Attack(int count, UnityAction onAttackEnd)
		{
			if (_break)
			{
				return;
			}
			_attackLeft = count;
			_attackTimer = 0f;
			_onAttackEnd = onAttackEnd;
			if (count <= 0)
			{
				EndAttack();
			}
		}

		public virtual void BreakAttack()
		{
			_break = true;
			_attackLeft = 0;
			_onAttackEnd = null;
			StopAllCoroutines();
		}

		protected override void Update()
		{
			if (_moving)
			{
				transform.position = Vector3.MoveTowards(transform.position, _moveTarget, MoveSpeed * Time.deltaTime);
				if ((transform.position - _moveTarget).sqrMagnitude < 1e-6f)
				{
					_moving = false;
					UnityAction arrived = _onMoveEnd;
					_onMoveEnd = null;
					if (arrived != null)
					{
						arrived();
					}
				}
			}

			if (_attackLeft > 0)
			{
				_attackTimer -= Time.deltaTime;
				if (_attackTimer <= 0f)
				{
					Fire();
					_attackLeft--;
					_attackTimer = AttackInterval;
					if (_attackLeft == 0)
					{
						EndAttack();
					}
				}
			}
		}

		protected virtual void EndAttack()
		{
			UnityAction ended = _onAttackEnd;
			_onAttackEnd = null;
			if (ended != null)
			{
				ended();
			}
		}

		protected virtual void Fire()
		{
			if (_animation != null)
			{
				_animation.PlayAttack();
			}
			if (Bullet == null)
			{
				return;
			}
			GameObject bullet = Instantiate(Bullet, transform.position + BulletOffset, Quaternion.identity);
			bullet.SetActive(true);
			if (BulletLifeTime > 0f)
			{
				Destroy(bullet, BulletLifeTime);
			}
		}
	}
}
