/*
 * Drives a cage-carrying enemy that drifts relative to the player, carries either a trapped animal
 * or a prize cage, and releases its contents when it dies. On enable it resets its state, lets
 * LoadAnimalOrCage choose between animal and prize, and shows a marker for whether the animal is
 * already known. Each frame SimpleMoveAI steps a movement state machine (SlowDown, SpeedUp,
 * Uniform, GameOver, Dead). Each state change goes through a Set method into the moving component.
 * UpdateChildPos then pins the cage, animal or prize to a Spine bone. Wounder events wired in Init
 * mark the death, and the next SimpleMoveAI frame hands the trapped animal over through SetSnaper.
 */
using NORDEREN;
using GV;
using MoreMountains.Tools;
using Spine.Unity;
using System;
using UnityEngine;

namespace NORDEREN
{
	public class Enemy_Cage : EnemyCharactor
	{
		/// <summary>
		/// Names the Spine bone the cage contents follow; Init looks it up only when this is
		/// non-empty, otherwise UpdateChildPos falls back to the enemy's own position.
		/// </summary>
		[SpineBone("", "")]
		public string CagePoint = "xiangzi";
		public Vector3 CagePosOffset;
		public Vector3 AnimalPosOffset;
		/// <summary>
		/// Vertical drift curve sampled at Time.time; it is applied only when it has more than one
		/// key.
		/// </summary>
		public AnimationCurve dirCurve;
		public GameObject helpChar;
		public GameObject newChar;
		public float MinDisToSpeedUp = 2f;
		public float MaxDisToSpeedUP = 4f;
		public float MinDisToSlowDown = 11f;
		public float MaxDisToSlowDown = 13f;
		/// <summary>
		/// ChaseDuration plus UniformDuration bounds how long the SpeedUp state keeps being
		/// updated: past that total, SimpleMoveAI returns early from SpeedUp and also skips the
		/// vertical drift.
		/// </summary>
		public float ChaseDuration = 10f;
		public float UniformDuration = 5f;
		protected RigidbodyInterface _rigidBodyInterface;
		protected float _chasingTime;
		protected float _uniforTime;
		protected Transform _cageTrans;
		protected Animals _trapAnimal;
		protected MovementState _moveState;
		protected Spine.Bone _cageBone;
		protected Wounder _wounder;
		/// <summary>
		/// Set once the trapped animal has been handed over after death, so the handover runs a
		/// single time per death; OnEnable and OnCharacterDeadStart clear it.
		/// </summary>
		protected bool _swapPlayer;
		protected OutOfBounds _outOfBounds;
		protected Transform _prizeTrans;
		protected bool _firstLoad = true;
		/// <summary>
		/// Base percentage for the prize-cage roll in LoadAnimalOrCage.
		/// </summary>
		private float cageChance = 20f;
		[SerializeField]
		protected float _moveAccelerate = 0.3f;

		public Animals TrapAnimal
		{
			get
			{
				return this._trapAnimal;
			}
			protected set
			{
				this._trapAnimal = value;
			}
		}

		public MovementState MoveState
		{
			get
			{
				return this._moveState;
			}
			protected set
			{
				this._moveState = value;
			}
		}

		protected override void OnEnable()
		{
			this._isDead = false;
			// MoveState is reset to None first because SetSlowDown returns early when the state is
			// already SlowDown; this way the call below always reaches SetMoveObjParam when a
			// moving object exists.
			this.MoveState = MovementState.None;
			this.SetSlowDown();
			// Animal cage shown and prize cage hidden as the default; LoadAnimalOrCage may swap
			// them.
			if (this._cageTrans != null)
			{
				this._cageTrans.gameObject.SetActive(true);
			}
			if (this._prizeTrans != null)
			{
				this._prizeTrans.gameObject.SetActive(false);
			}
			this.LoadAnimalOrCage();
			if (this._boxCollider2D != null)
			{
				this._boxCollider2D.enabled = true;
			}
			this._chasingTime = 0f;
			this._uniforTime = 0f;
			this._swapPlayer = false;
			if (this._animation != null)
			{
				this._animation.SetSeparatorEnable(true);
			}
			if (this._trapAnimal != null)
			{
				// The animal counts as known if the player's saved data or this level already has
				// it; newChar shows for an unknown animal, helpChar for a known one.
				AnimalData animalExist = PersistentSingleton<GameManager>.Instance.player.getAnimalExist(this._trapAnimal.ID);
				bool savedInLevel = Singleton<LevelManager>.Instance.NewAnimalExist(this._trapAnimal.ID);
				bool known = animalExist != null || savedInLevel;
				if (this.newChar)
				{
					this.newChar.SetActive(!known);
				}
				if (this.helpChar)
				{
					this.helpChar.SetActive(known);
				}
			}
		}

		protected virtual void Awake()
		{
			// Children looked up by name; a missing child leaves its field null.
			this._cageTrans = base.transform.FindChild("AnimalCage");
			this._prizeTrans = base.transform.FindChild("PrizeCage");
		}

		protected override void Update()
		{
			// The AI step runs before the children are repositioned to the anchor.
			this.SimpleMoveAI();
			this.UpdateChildPos();
		}

		protected override void OnDisable()
		{
			// Hides and drops the trapped animal so the next OnEnable loads a fresh one rather
			// than reusing it.
			if (this.TrapAnimal != null)
			{
				this.TrapAnimal.gameObject.SetActive(false);
				this.TrapAnimal = null;
			}
		}

		protected virtual void SimpleMoveAI()
		{
			// A level in GameOver forces the GameOver state every frame; SetGameOver ignores
			// repeats and never overrides Dead.
			if (Singleton<LevelManager>.Instance.status == LevelManager.GameStatus.GameOver)
			{
				this.SetGameOver();
			}
			if (this._isDead)
			{
				// After death, the first frame that still holds an animal hands it over via
				// SetSnaper and clears it; _swapPlayer then makes later frames return at once.
				if (this._swapPlayer)
				{
					return;
				}
				if (this.TrapAnimal != null)
				{
					this._swapPlayer = true;
					this.TrapAnimal.SetSnaper();
					this.TrapAnimal = null;
				}
				this._movingObj.extarMovement = Vector3.zero;
				return;
			}
			else
			{
				// _chasingTime grows only while alive; it is reset in OnEnable and Init, and when
				// the level leaves GameOver.
				this._chasingTime += Time.deltaTime;
				PlayableCharactor playableCharactor;
				if (Singleton<LevelManager>.Instance.CurrentAnimalCharacter != null)
				{
					playableCharactor = Singleton<LevelManager>.Instance.CurrentPlayableCharacter;
				}
				else
				{
					playableCharactor = Singleton<LevelManager>.Instance.CurrentPlayableCharacter;
				}
				// aheadX is this enemy's x in the player's local space, so a positive value means it
				// is ahead of the player.
				float aheadX = playableCharactor.transform.InverseTransformPoint(base.transform.position).x;
				if (this.MoveState == MovementState.SlowDown)
				{
				}
				else if (this.MoveState == MovementState.SpeedUp)
				{
					if (this._chasingTime >= this.ChaseDuration + this.UniformDuration)
					{
						return;
					}
					// The switch distance is redrawn every frame between MinDisToSlowDown and
					// MaxDisToSlowDown, so with 11 and 13 the enemy may turn uniform anywhere from
					// 11 units ahead of the player and surely does by 13.
					if (aheadX >= UnityEngine.Random.Range(this.MinDisToSlowDown, this.MaxDisToSlowDown))
					{
						this.SetUniform();
					}
                }
				else if (this.MoveState == MovementState.Uniform)
				{
					this._uniforTime += Time.deltaTime;
					// With UniformDuration 5, five seconds of uniform movement send the enemy back
					// to SlowDown, which also zeroes _uniforTime.
					if (this._uniforTime >= this.UniformDuration)
					{
						this.SetSlowDown();
					}
				}
				else if (this.MoveState == MovementState.GameOver)
				{
					// Once the level status is no longer GameOver, the cycle restarts from
					// SlowDown with both timers cleared.
					if (Singleton<LevelManager>.Instance.status != LevelManager.GameStatus.GameOver)
					{
						this.SetSlowDown();
						this._chasingTime = 0f;
						this._uniforTime = 0f;
					}
				}
				if (this.dirCurve.length > 1)
				{
					// The curve value is scaled by deltaTime, so it acts as a vertical speed
					// rather than a fixed offset.
					this._movingObj.extarMovement = new Vector3(0f, this.dirCurve.Evaluate(Time.time) * Time.deltaTime, 0f);
				}
				return;
			}
		}

		protected virtual void OnTriggerEnter2D(Collider2D other)
		{
		}

		/// <summary>
		/// Each Set method returns early when already in its state or when there is no moving
		/// object, so repeated per-frame calls do not reapply parameters.
		/// </summary>
		public virtual void SetSpeedUp()
		{
			if (this.MoveState == MovementState.SpeedUp || this._movingObj == null)
			{
				return;
			}
			this.MoveState = MovementState.SpeedUp;
			this.SetMoveObjParam(0f, this._moveAccelerate, Vector3.right);
		}

		public virtual void SetSlowDown()
		{
			if (this.MoveState == MovementState.SlowDown || this._movingObj == null)
			{
				return;
			}
			this._uniforTime = 0f;
			this.MoveState = MovementState.SlowDown;
			this.SetMoveObjParam(0f, this._moveAccelerate, Vector3.left);
		}

		public virtual void SetUniform()
		{
			if (this.MoveState == MovementState.Uniform || this._movingObj == null)
			{
				return;
			}
			this.MoveState = MovementState.Uniform;
			this.SetMoveObjParam(0f, 0f, Vector3.left);
		}

		public virtual void SetDead()
		{
			if (this.MoveState == MovementState.Dead || this._movingObj == null)
			{
				return;
			}
			this.MoveState = MovementState.Dead;
			// Dead moves left at the ground speed; GameOver below moves right at twice the ground
			// speed.
			this.SetMoveObjParam(Singleton<LevelManager>.Instance.groundSpeed, 0f, Vector3.left);
		}

		public virtual void SetGameOver()
		{
			if (this.MoveState == MovementState.GameOver || this.MoveState == MovementState.Dead || this._movingObj == null)
			{
				return;
			}
			this.MoveState = MovementState.GameOver;
			this.SetMoveObjParam(Singleton<LevelManager>.Instance.groundSpeed * 2f, 0f, Vector3.right);
		}

		/// <summary>
		/// Enables the moving object, then sets acceleration, direction and speed in that order.
		/// </summary>
		protected virtual void SetMoveObjParam(float vSpeed, float vAccelerate, Vector3 vDir)
		{
			if (this._movingObj != null)
			{
				this._movingObj.enabled = true;
				this._movingObj.SetAccelerate(vAccelerate);
				this._movingObj.SetDirection(vDir);
				this._movingObj.SetSpeed(vSpeed);
			}
		}

		protected override void Init()
		{
			base.Init();
			this.SetSlowDown();
			this._chasingTime = 0f;
			this._uniforTime = 0f;
			this._wounder = base.GetComponent<Wounder>();
			this._rigidBodyInterface = base.GetComponent<RigidbodyInterface>();
			// Bone lookup and separator setup need both an animation and a bone name.
			if (this._animation != null && !string.IsNullOrEmpty(this.CagePoint))
			{
				this._cageBone = this._animation.getBoneByName(this.CagePoint);
				this._animation.SetSeparatorEnable(true);
			}
			if (this._wounder != null)
			{
				// Death start hides the cage and pays out the contents; the other two handlers are
				// empty hooks for subclasses.
				this._wounder.OnDeadStart += new Wounder.WounderDelegate(this.OnCharacterDeadStart);
				this._wounder.OnDeadEnd += new Wounder.WounderDelegate(this.OnCharacterDeadEnd);
				this._wounder.OnWounderEnd += new Wounder.WounderDelegate(this.OnWoundDisable);
			}
		}

		protected virtual void LoadAnimalOrCage()
		{
			// A prize cage is possible only when the level reports a non-negative prize-cage value
			// and the guide is complete. Random.Range with integer bounds yields 1 to 99.
			// resultChance is cageChance plus the geometric-sequence term, so a term of 10 gives
			// 30, and draws of 1 to 30 load the prize cage.
			float initChance = 0.5f;
			int prizeCage = Singleton<LevelManager>.Instance.GetPrizeCage ();
			if (prizeCage >= 0 && PersistentSingleton<GameManager>.Instance.LevelGuideComplete ()) {
				float randomNum = UnityEngine.Random.Range(1, 100);
				float threshold = MathAgent.getSumOfGeometricSequence(100f-cageChance, initChance, prizeCage);
				float resultChance = cageChance+threshold;
				if(randomNum <= resultChance)
				{
					LoadPrizeCage();
				}
				else
				{
					LoadTrappedAnimal();
				}
			} 
			else 
			{
				LoadTrappedAnimal ();
			}
		}

		protected virtual void LoadPrizeCage()
		{
			if (this._prizeTrans != null)
			{
				this._prizeTrans.gameObject.SetActive(true);
				// Only the prize cage shows afterwards; TrapAnimal stays unset, which makes
				// UpdateChildPos position the prize cage instead.
				this._cageTrans.gameObject.SetActive(false);
			}
		}

		protected virtual void LoadTrappedAnimal()
		{
			if (PersistentSingleton<PreLevelManager>.Instance != null)
			{
				// The animal object is fetched from the level by ID, moved to this enemy, shown
				// and sized from its config data before being recorded as the trapped animal.
				int animalID = PersistentSingleton<PreLevelManager>.Instance.GetAnimalID();
				AnimalData animalData = PersistentSingleton<ConfigManager>.Instance.getAnimalData(animalID);
				GameObject animalByID = Singleton<LevelManager>.Instance.GetAnimalByID(animalID);

				if (animalByID != null)
				{
					animalByID.transform.position = base.transform.position;
					animalByID.SetActive(true);
					animalByID.GetComponent<AnimalAdapter>().SetAsAnimal(animalData.SwithToVector3(animalData.animalSize));
					Animals animal = animalByID.GetComponent<Animals>();
					if (animal != null)
					{
						if (animal.transform == null || this == null)
						{
							return;
						}
						animal.ID = animalID;
						this.TrapAnimal = animal;
					}
				}
			}
		}

		protected virtual void OnCharacterDeadStart()
		{
			// If the prize cage was showing, dying counts as collecting it: the level is notified,
			// a tip and reward sound play, and the UI receives a prize-cage icon starting from the
			// prize cage's position.
			if (this._cageTrans != null)
			{
				this._cageTrans.gameObject.SetActive(false);
			}
			if (this._prizeTrans != null && this._prizeTrans.gameObject.activeInHierarchy)
			{
				this._prizeTrans.gameObject.SetActive(false);
				Singleton<LevelManager>.Instance.OnGetPrizeCage();
				LevelUI levelUI = UIManager.Instance().getUIByName("LevelUI") as LevelUI;
				if (levelUI != null)
				{
					levelUI.AddTipItem(PersistentSingleton<LanguageManager>.Instance.getLanguage("tipDes5", null), null);
			        PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
					levelUI.AddPrizeCage(Vector3.one * 150f, this._prizeTrans.position, CageType.Wood);
				}
			}
			// The animal is only hidden here; TrapAnimal is kept so that the next SimpleMoveAI
			// frame, seeing _isDead with _swapPlayer false, hands it over.
			if (this.TrapAnimal != null)
			{
				this.TrapAnimal.gameObject.SetActive(false);
			}
			this._animation.SetSeparatorEnable(false);
			this._isDead = true;
			this._swapPlayer = false;
		}

		protected virtual void OnCharacterDeadEnd()
		{
		}

		protected virtual void OnWoundDisable()
		{
		}

		protected virtual void UpdateChildPos()
		{
			// Anchor defaults to the enemy position and becomes the cage bone's world position
			// when the bone was found.
			Vector3 anchor = base.transform.position;
			if (this._cageBone != null)
			{
				anchor = this._cageBone.GetWorldPosition(this._animation.AnimationTrans());
			}
			if (this.TrapAnimal != null)
			{
				//动物
				if (this._cageTrans != null)
				{
					this._cageTrans.position = anchor + this.CagePosOffset;
				}
				this.TrapAnimal.transform.position = anchor + this.AnimalPosOffset;
			}
			//笼子
			else if (this._prizeTrans != null && this._prizeTrans.gameObject.activeInHierarchy)
			{
				// The prize cage sits 0.2 units higher than the animal cage would.
				this._prizeTrans.position = anchor + this.CagePosOffset + UnityEngine.Vector3.up*0.2f;
			}
		}
	}
}
