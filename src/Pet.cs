/*
 * Moves a companion alongside the playable hero. Each frame it slides right with growing speed
 * until it is far enough ahead of the hero's pet follow point. It also makes its Animal rise,
 * either as a timed flap between two height bounds (Fly) or as a randomly timed jump gated by the
 * level (Run). SetGameOver changes the distance rule and makes a running pet idle; Revive undoes
 * both.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InventoryEngine;
using MoreMountains.TopDownEngine;
using DG.Tweening;

namespace NORDEREN
{
	public class Pet : FollowCharactor
	{
		
		public enum MoveState
		{
			State00,
			State01
		}
		
		public enum PetType
		{
			Fly =0,
			Run =10,
		}
		
		
		//Fly
		[SpaceAttribute(10)]
		[HeaderAttribute("fly")]
		public float maxYBounds;
		public float minYBounds;
		public float maxXDisToHero = 6;
		public float maxXDieDisToHero = 1;
		public float XAccelerate= .08f;
		
		public RideableAnimal Animal;

		public PetType MoveType;
		
		protected float _xSpeed;
		
		protected float _currentFlyTime;
		protected float _flyTime = .3f;
		
		protected PlayableCharactor _hero;
		protected MoveState _moveState;

		protected bool _gameOver;
		
		//Run
		[HeaderAttribute("run")]
		[SpaceAttribute(10)]
		public float jumpIntervalMax = 10f;
		public float jumpIntervalMin = 3f;
		protected float _jumpInterval;
		protected float _currentJumpTime;
		protected bool _moveEnd;
		


		/// <summary>
		/// The jump interval is drawn once here, between jumpIntervalMin and jumpIntervalMax, and
		/// reused for every later jump. _currentFlyTime starts full, so the first flap happens on
		/// the first frame.
		/// </summary>
		protected override void InitVariable ()
		{
			_currentFlyTime = _flyTime;
			_moveState = MoveState.State00;

			_xSpeed = 0;

			_jumpInterval = UnityEngine.Random.Range(jumpIntervalMin, jumpIntervalMax);
		}

		protected override void Init()
		{
		}

		// Update is called once per frame
		protected override void Update () {
			AIBehaviour();
		}
		
		#region AIBehaviours
		protected virtual void AIBehaviour()
		{
			if (_hero == null && LevelManager.Instance.CurrentPlayableCharacter != null)
				_hero = LevelManager.Instance.CurrentPlayableCharacter;
			
			// x axis move
			if (_hero != null)
			{
				Vector3 _offset = Vector3.zero;
				// The pet moves while its x minus the follow point's x is below the limit.
				// Normally the limit is maxXDisToHero, e.g. 6, so a pet 3 units ahead keeps
				// moving. After game over the limit is −maxXDieDisToHero, e.g. −1, so the pet
				// stops once it is within 1 unit behind the follow point.
				if (transform.position.x - _hero.GetPetFollowPos().x <(_gameOver?-maxXDieDisToHero:maxXDisToHero))
				{
					_moveEnd = false;
					_offset += XMove();
					transform.Translate(_offset * Time.deltaTime, Space.World);
				}
				else
				{
					_moveEnd = true;
				}
			}

			// y axis move
			if (MoveType == PetType.Fly)
			{
				if (transform.position.y <= minYBounds)
				{
					_moveState = MoveState.State00;
					_flyTime = .3f;
				}

				if (transform.position.y >= maxYBounds)
				{
					// At the top bound the flap interval grows to 0.4 s and the timer restarts at
					// 0.15 s, so the next flap comes 0.25 s later. At the bottom bound the
					// interval returns to 0.3 s.
					_currentFlyTime = .15f;
					_flyTime = .4f;
					_moveState = MoveState.State01;
				}
				
				if (_moveState == MoveState.State00 || _moveState == MoveState.State01)
				{
					_currentFlyTime += Time.deltaTime;

					if (_currentFlyTime >= _flyTime)
					{
						_currentFlyTime = 0;
							
						Animal.OnRiseUP();
					}
				}
			}
			// y axis jump
			else if (MoveType == PetType.Run)
			{
				if (_gameOver)
				{
					// During game over a running pet only idles, passing whether it has reached
					// its stop distance.
					Animal.OnSetIdle(_moveEnd);
					return;
				}
					
				if (_currentJumpTime >= _jumpInterval)
				{
					// Each due frame jumps only when CanPetJump returns true; the timer is held until
					// then.
					if(LevelManager.Instance.CanPetJump())
					{
					    Animal.OnRiseUP();
					    _currentJumpTime = 0;
					}
				}
				else
				{
					_currentJumpTime += Time.deltaTime;
				}
			}
		}

		protected virtual Vector3 XMove()
		{
			// Speed only grows and is reset only in InitVariable. With XAccelerate 0.08 it reaches
			// 0.8 units per second after 10 seconds of movement.
			_xSpeed += XAccelerate * Time.deltaTime;
			
			return Vector3.right * _xSpeed;
		}
		#endregion

		public virtual void SetGameOver()
		{
			_gameOver = true;
		}
		
		public virtual void Revive()
		{
			_gameOver = false;
			Animal.OnSetIdle(false);
		}
		

		protected override void OnDrawGizmos()
		{
		}
	}
	
}
