using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{
	/// <summary>
	/// Base of every character the player drives, the hero and the rideable animals, and of riding.
	/// </summary>
	public abstract class PlayableCharactor : MonoBehaviour
	{
		[Header("PlayableCharactor")]
		/// whether the character springs back to its starting x
		public bool ShouldResetPosition = true;
		/// the spring back's speed: units a second per unit away from the start
		public float ResetPositionSpeed = 2f;
		/// heights over the ground up to this count as standing on it
		public float GroundDistanceTolerance = 0.05f;
		/// where landing effects appear, from the character's position
		public Vector3 JumpLandEffectOffset;
		/// the collider the character stands on (moved to another layer after a dismount)
		public Collider2D foot;
		/// the body that falls apart from the character when it dies (off while alive)
		public MotionInterface BodyMotion;
		/// the prefab (Resources path) of the shadow made under the character as "Shadow(Clone)"
		public string ShadowRes = "Shadow";
		/// played when the character starts to be ridden
		public AudioClip AppearSound;

		/// extra gold for a whole coin group, as a multiple (above 1 gives a bonus)
		[SerializeField] protected float _bonusGoldTimes = 1f;
		/// gold per object destroyed during a ride, paid on dismount
		[SerializeField] protected int _extraGoldByDamage = 0;
		/// whether holding the main action charges a jump instead of jumping at once
		[SerializeField] protected bool _canAccumuEnergy = false;

		public bool isDead;

		protected bool _isRided;
		protected bool _isRiding;
		protected bool _grounded;
		protected bool _isEnergyAccumu;
		protected Vector3 _initialPosition;
		protected bool _initialized;

		protected AnimationInterface _animation;
		protected RigidbodyInterface _rigidbodyInterface;
		protected EffectInterface _effectInterface;

		/// <summary>0 for the hero, the species id for an animal.</summary>
		public int SpeciesID { get; set; }

		/// <summary>"Daddy": nothing that touches the character hurts it.</summary>
		public bool IsDaddy { get; set; }

		public bool IsRided
		{
			get { return _isRided; }
		}

		public bool IsRiding
		{
			get { return _isRiding; }
		}

		/// <summary>Who rides this character, while it is ridden.</summary>
		public PlayableCharactor Rider { get; protected set; }

		/// <summary>What this character rides, while it rides.</summary>
		public PlayableCharactor Mount { get; protected set; }

		/// <summary>Height of the character's bottom over the ground; -1 with no ground below.</summary>
		public float DistanceToTheGround { get; protected set; }

		#region life cycle

		protected virtual void Awake()
		{
			Initialize();
		}

		/// <summary>
		/// Finds the parts (physics, animation, effects), remembers the starting position and
		/// makes the shadow. Runs once.
		/// </summary>
		protected virtual void Initialize()
		{
			if (_initialized)
			{
				return;
			}
			_initialized = true;
			_rigidbodyInterface = GetComponent<RigidbodyInterface>();
			_animation = GetComponent<AnimationInterface>();
			if (_animation == null)
			{
				_animation = GetComponentInChildren<AnimationInterface>();
			}
			_effectInterface = GetComponent<EffectInterface>();
			if (_effectInterface == null)
			{
				_effectInterface = GetComponentInChildren<EffectInterface>();
			}
			_initialPosition = transform.position;
			DistanceToTheGround = -1f;
			CreateShadow();
		}

		protected virtual void CreateShadow()
		{
			if (string.IsNullOrEmpty(ShadowRes) || transform.FindChild("Shadow(Clone)") != null)
			{
				return;
			}
			GameObject prefab = Resources.Load(ShadowRes) as GameObject;
			GameObject shadow = prefab != null ? Instantiate(prefab) : new GameObject();
			shadow.name = "Shadow(Clone)";
			if (shadow.GetComponent<Shadow>() == null)
			{
				shadow.AddComponent<Shadow>();
			}
			shadow.transform.SetParent(transform, false);
			shadow.transform.localPosition = Vector3.zero;
		}

		protected virtual void OnEnable()
		{
			RestVariables();
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			ComputeDistanceToTheGround();
			ResetPosition();
			CheckDeathConditions();
		}

		/// <summary>
		/// Back to the state of a fresh character: alive, not daddy, riding nothing and not ridden.
		/// </summary>
		protected virtual void RestVariables()
		{
			isDead = false;
			IsDaddy = false;
			_isRided = false;
			_isRiding = false;
			Rider = null;
			Mount = null;
			_grounded = false;
			_isEnergyAccumu = false;
			DistanceToTheGround = -1f;
		}

		#endregion

		#region data

		/// <summary>
		/// Takes the config values the base uses: the spring back, when the data carries one (a
		/// positive resetPosSpeed); otherwise the character keeps its own.
		/// </summary>
		public virtual void InitialCharactorData(CharactorData data)
		{
			if (data == null)
			{
				return;
			}
			if (data.resetPosSpeed > 0)
			{
				ShouldResetPosition = data.shouldResetPos;
				ResetPositionSpeed = data.resetPosSpeed;
			}
		}

		/// <summary>Hook: sets up the effects of what the player wears (Jetpack).</summary>
		public virtual void InitialDynamicEffect()
		{
		}

		#endregion

		#region ground, position and death

		/// <summary>
		/// Casts down from the bottom's left, middle and right onto the Ground layer and keeps the
		/// nearest hit: DistanceToTheGround is how far below the character's bottom it is (-1 for
		/// none), and the character is grounded within GroundDistanceTolerance.
		/// </summary>
		protected virtual void ComputeDistanceToTheGround()
		{
			Bounds bounds = GetPlayableCharacterBounds();
			int mask = 1 << LayerMask.NameToLayer("Ground");
			float reach = bounds.extents.y + 50f;
			float best = -1f;
			float[] xs = { bounds.min.x, bounds.center.x, bounds.max.x };
			for (int i = 0; i < xs.Length; i++)
			{
				RaycastHit2D hit = Physics2D.Raycast(new Vector2(xs[i], bounds.center.y), Vector2.down, reach, mask);
				if (hit)
				{
					float d = Mathf.Max(0f, hit.distance - bounds.extents.y);
					if (best < 0 || d < best)
					{
						best = d;
					}
				}
			}
			DistanceToTheGround = best;
			_grounded = best >= 0 && best <= GroundDistanceTolerance;
		}

		/// <summary>
		/// On the ground, pulls the character back towards its starting x: one unit behind at
		/// ResetPositionSpeed 2 gives 2 units a second forwards. Vertical speed is kept.
		/// </summary>
		protected virtual void ResetPosition()
		{
			if (!ShouldResetPosition || !_grounded || _rigidbodyInterface == null)
			{
				return;
			}
			Vector3 velocity = _rigidbodyInterface.Velocity;
			_rigidbodyInterface.Velocity = new Vector3((_initialPosition.x - transform.position.x) * ResetPositionSpeed, velocity.y, velocity.z);
		}

		protected virtual void CheckDeathConditions()
		{
			if (LevelManager.Instance.CheckDeathCondition(GetPlayableCharacterBounds()))
			{
				LevelManager.Instance.KillCharacter(this);
			}
		}

		/// <summary>
		/// The character's collider (its RigidbodyInterface's box, else any 2D collider), else its
		/// renderer, else a point at its position.
		/// </summary>
		public virtual Bounds GetPlayableCharacterBounds()
		{
			if (_rigidbodyInterface != null && _rigidbodyInterface.InternalBoxCollider2D != null)
			{
				return _rigidbodyInterface.InternalBoxCollider2D.bounds;
			}
			Collider2D collider = GetComponent<Collider2D>();
			if (collider != null)
			{
				return collider.bounds;
			}
			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null)
			{
				return renderer.bounds;
			}
			return new Bounds(transform.position, Vector3.zero);
		}

		public virtual void SetPosition(Vector3 position)
		{
			transform.position = position;
		}

		/// <summary>The column the character springs back to (the level's start point).</summary>
		public virtual void SetInitialPosition(Vector3 position)
		{
			_initialPosition = position;
		}

		/// <summary>Where enemies aim: the middle of the character.</summary>
		public virtual Vector3 GetHitPos()
		{
			return GetPlayableCharacterBounds().center;
		}

		/// <summary>The point a pet keeps level with.</summary>
		public virtual Vector3 GetPetFollowPos()
		{
			return transform.position;
		}

		/// <summary>Hook: how far the body moved this frame while it is carried off (Jetpack).</summary>
		public virtual Vector3 GetBodyPos()
		{
			return Vector3.zero;
		}

		#endregion

		#region riding

		/// <summary>
		/// Makes this character ridden by vRider (true) or free (false). The rider is told through
		/// SetRiding; a ridden character keeps its rider's column.
		/// </summary>
		public virtual void SetRided(bool vFlag, PlayableCharactor vRider = null)
		{
			if (vFlag)
			{
				if (vRider == null || vRider == this)
				{
					return;
				}
				if (_isRided && Rider == vRider)
				{
					return;
				}
				_isRided = true;
				Rider = vRider;
				_initialPosition = new Vector3(vRider._initialPosition.x, _initialPosition.y, _initialPosition.z);
				vRider.SetRiding(true, this);
				OnSetRided(true);
			}
			else
			{
				if (!_isRided)
				{
					return;
				}
				_isRided = false;
				PlayableCharactor rider = Rider;
				Rider = null;
				if (rider != null && rider.Mount == this)
				{
					rider.SetRiding(false, null);
				}
				OnSetRided(false);
			}
		}

		/// <summary>
		/// Makes this character ride vMount (true) or walk (false); normally called through the
		/// mount's SetRided.
		/// </summary>
		public virtual void SetRiding(bool vFlag, PlayableCharactor vMount = null)
		{
			if (vFlag && vMount == null)
			{
				return;
			}
			_isRiding = vFlag;
			Mount = vFlag ? vMount : null;
			OnSetRiding(vFlag);
		}

		/// <summary>Hook: the character starts (true) or stops (false) being ridden.</summary>
		protected virtual void OnSetRided(bool vFlag)
		{
		}

		/// <summary>Hook: the character gets on (true) or off (false) its mount.</summary>
		protected virtual void OnSetRiding(bool vFlag)
		{
		}

		/// <summary>Keeps the rider on this character's back.</summary>
		protected virtual void UpdateRiderPos()
		{
			if (_isRided && Rider != null && Rider.IsRiding)
			{
				Rider.SetPosition(transform.position + Vector3.up);
			}
		}

		#endregion

		#region input hooks

		/// <summary>
		/// A character that charges its jump starts charging; the subclasses do the moves.
		/// </summary>
		public virtual void MainActionStart()
		{
			_isEnergyAccumu = _canAccumuEnergy;
		}

		public virtual void MainActionOngoing()
		{
		}

		public virtual void MainActionEnd()
		{
			_isEnergyAccumu = false;
		}

		public virtual void SkillActionStart()
		{
		}

		public virtual void SkillActionOngoing()
		{
		}

		public virtual void SkillActionEnd()
		{
		}

		public virtual void LeftStart()
		{
		}

		public virtual void LeftOngoing()
		{
		}

		public virtual void LeftEnd()
		{
		}

		public virtual void RightStart()
		{
		}

		public virtual void RightOngoing()
		{
		}

		public virtual void RightEnd()
		{
		}

		public virtual void UpStart()
		{
		}

		public virtual void UpOngoing()
		{
		}

		public virtual void UpEnd()
		{
		}

		public virtual void DownStart()
		{
		}

		public virtual void DownOngoing()
		{
		}

		public virtual void DownEnd()
		{
		}

		#endregion

		#region skill, attack and life

		/// <summary>How much of the skill's cooldown is left, 1 just after use to 0 when ready.</summary>
		public virtual float getSkillCDAmount()
		{
			return 0f;
		}

		public virtual void reduceSkillCD(float value)
		{
		}

		public virtual bool isSkillingAction()
		{
			return false;
		}

		/// <summary>Whether the character's Damager hurts what it touches outside a skill.</summary>
		public virtual bool AlwaysAttack()
		{
			return false;
		}

		public virtual bool GetIsDaddy()
		{
			return IsDaddy;
		}

		public virtual void Die()
		{
			if (_rigidbodyInterface != null)
			{
				_rigidbodyInterface.Velocity = Vector3.zero;
			}
			if (_animation != null)
			{
				_animation.PlayDeath();
			}
			isDead = true;
		}

		/// <summary>
		/// Dies, then calls onFallEnd when the body is down and onDeadEnd when it has stopped; here
		/// both come at once, after Die.
		/// </summary>
		public virtual void Die(UnityAction onFallEnd, UnityAction<PlayableCharactor> onDeadEnd)
		{
			Die();
			if (onFallEnd != null)
			{
				onFallEnd();
			}
			if (onDeadEnd != null)
			{
				onDeadEnd(this);
			}
		}

		public virtual void Revive()
		{
			isDead = false;
		}

		/// <summary>Hook: the level is won.</summary>
		public virtual void OnSetVictory()
		{
		}

		/// <summary>Leaves the level; here at once, calling OnFlyOutEnd.</summary>
		public virtual void FlyOut(UnityAction OnFlyOutEnd)
		{
			if (OnFlyOutEnd != null)
			{
				OnFlyOutEnd();
			}
		}

		/// <summary>Hook: a whole coin group was picked; callBack pays any bonus.</summary>
		public virtual void OnSetGetAllGold(int count, UnityAction<int> callBack)
		{
		}

		/// <summary>Hook: the character destroyed something; callBack pays any reward.</summary>
		public virtual void OnDestroyTap(UnityAction<int> callBack)
		{
		}

		#endregion

		#region presentation

		protected virtual void PlayAppearSound()
		{
			if (AppearSound != null && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AppearSound, transform.position);
			}
		}

		/// <summary>Shakes the main camera, if it carries a CameraShake.</summary>
		protected virtual void CameraShake()
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				return;
			}
			CameraShake shake = camera.GetComponent<CameraShake>();
			if (shake != null)
			{
				shake.DoShake();
			}
		}

		/// <summary>Turns the falling body on (at death) or off (alive).</summary>
		protected virtual void SetBodyMotionEnable(bool value)
		{
			if (BodyMotion != null && BodyMotion.enabled != value)
			{
				BodyMotion.enabled = value;
			}
		}

		#endregion
	}
}
