using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{
	/// <summary>
	/// Runs a level: the world goes by while the hero's column stays put; score, gold, deaths, the
	/// revive offer and the results.
	/// </summary>
	public class LevelManager : Singleton<LevelManager>
	{
		public enum GameStatus
		{
			BeforeGameStart,
			GameInProgress,
			Paused,
			GameOver
		}

		[Header("Speed")]
		public float InitialSpeed = 5f;
		public float MaximumSpeed = 10f;
		/// units a second added to the speed each second
		public float SpeedAcceleration = 0.1f;

		[Header("Level")]
		/// the hero's config id (HeroData), the one LevelPreLoader loads
		public int HeroID = 60101;
		public Transform StartingPosition;
		/// where missiles show their first warning (its x)
		public GameObject WarningPosition;
		/// the spawner groups; empty means every group in the scene
		public SpawnerGroup[] SpawnerGroups;
		/// this level's silver coin chances (out of 10000) by run level, replacing Gold's own table
		public int[] silver_coin_rate;
		/// the scores at which each run level starts (GetCurLevelLv counts those reached)
		public float[] LevelLvScores = new float[] { 0f, 500f, 1000f, 2000f, 3000f };
		public float ScorePerUnit = 1f;

		[Header("Death and revive")]
		/// how far past the screen's left or bottom edge a character dies
		public float DeathMargin = 1f;
		/// how far past the screen's right edge pooled objects still count as in the level
		public float RecycleDistanceAhead = 30f;
		public int MaxReviveCount = 1;
		/// seconds between the hero's death and the revive offer
		public float ReviveDelay = 1f;
		/// seconds the hero cannot be killed after coming off an animal or reviving
		public float SafeTimeAfterSwap = 1f;
		public Vector2 PhotoSize = new Vector2(400, 300);

		[Header("Effects")]
		/// the Resources folder of the effects PlayLevelEffect gives out
		public string LevelEffectPath = "Effects/";
		/// seconds an effect shows before it goes back for reuse
		public float LevelEffectLifeTime = 1f;

		public GameStatus status { get; protected set; }
		public float score { get; protected set; }
		public float gold { get; protected set; }
		/// <summary>The level's speed, from InitialSpeed to the character's top speed.</summary>
		public float Speed { get; protected set; }
		/// <summary>How fast the world goes by: Speed plus any boost (StartExtraAcc).</summary>
		public float groundSpeed
		{
			get { return Speed + _extraSpeed; }
		}
		/// <summary>Revives paid with gold: the exit message's count, which the server charges.</summary>
		public int reviveUseCount { get; protected set; }
		/// <summary>Prize cages opened in this level.</summary>
		public int PrizeCage { get; protected set; }
		public bool IsShortPause { get; protected set; }

		/// <summary>The characters the input drives; null until the level has started.</summary>
		public List<PlayableCharactor> CurrentPlayableCharacters { get; protected set; }
		/// <summary>The hero.</summary>
		public PlayableCharactor CurrentPlayableCharacter { get; protected set; }
		/// <summary>The animal the hero rides, or null.</summary>
		public RideableAnimal CurrentAnimalCharacter { get; protected set; }

		protected float _extraSpeed;
		protected float _extraSpeedEnd;
		protected float _acceleTime;
		protected float _levelAccelerate;
		protected float _levelMaxSpeed;
		protected float _distanceToReport;
		protected float _shortPauseEnd;
		protected float _safeUntil;
		protected bool _guidePaused;
		protected bool _gameOverShown;
		protected int _revives;
		protected Camera _camera;
		protected LevelPreLoader _preLoader;
		protected AnimalPreLoadPooler _animalPooler;
		protected UniqueSpawner _uniqueSpawner;
		protected bool _uniqueStarted;
		protected int _spawnerType = SpawnerGroupType.PLAYER;
		protected Texture2D _photo;
		protected bool _photoPending;
		protected readonly List<int> _newAnimals = new List<int>();
		protected readonly List<TaskCompleteRecord> _taskRecords = new List<TaskCompleteRecord>();
		protected readonly List<Pet> _pets = new List<Pet>();
		protected readonly Dictionary<string, List<GameObject>> _effects = new Dictionary<string, List<GameObject>>();
		protected readonly Dictionary<GameObject, float> _effectEnds = new Dictionary<GameObject, float>();

		#region start

		protected virtual void Start()
		{
			status = GameStatus.BeforeGameStart;
			Speed = InitialSpeed;
			_levelAccelerate = SpeedAcceleration;
			_levelMaxSpeed = MaximumSpeed;
			MMEventManager.StartListeningIntEvent(Event.TaskComplete, OnTaskComplete);
			StartCoroutine(PrepareLevel());
		}

		protected virtual void OnDestroy()
		{
			MMEventManager.StopListeningIntEvent(Event.TaskComplete, OnTaskComplete);
			Time.timeScale = 1f;
		}

		/// <summary>Waits for the level's preloader to have built the hero.</summary>
		protected virtual IEnumerator PrepareLevel()
		{
			while (true)
			{
				if (_preLoader == null)
				{
					_preLoader = FindObjectOfType<LevelPreLoader>();
				}
				if (_preLoader != null && _preLoader.GetHero() != null)
				{
					break;
				}
				yield return null;
			}
			StartLevel();
		}

		protected virtual void StartLevel()
		{
			_camera = Camera.main;
			Vector3 start = StartPoint();

			GameObject heroObj = _preLoader.GetHero();
			heroObj.transform.SetParent(null);
			heroObj.transform.position = start;
			heroObj.SetActive(true);
			PlayableCharactor hero = heroObj.GetComponent<PlayableCharactor>();
			if (hero == null)
			{
				Debug.LogError("[LevelManager] the hero has no PlayableCharactor");
				return;
			}
			hero.SetInitialPosition(start);
			hero.SpeciesID = 0;
			HeroData heroData = PersistentSingleton<ConfigManager>.Instance.getHeroData(HeroID);
			hero.InitialCharactorData(heroData);
			hero.InitialDynamicEffect();
			CurrentPlayableCharacter = hero;
			CurrentPlayableCharacters = new List<PlayableCharactor> { hero };
			SetSpeedParams(heroData);

			if (SpawnerGroups == null || SpawnerGroups.Length == 0)
			{
				SpawnerGroups = FindObjectsOfType<SpawnerGroup>();
			}
			SetSpawnerGroups(SpawnerGroupType.PLAYER);

			status = GameStatus.GameInProgress;

			MountStartAnimal(start);

			GameObject petObj = _preLoader.GetPet();
			if (petObj != null)
			{
				petObj.transform.SetParent(null);
				petObj.transform.position = start + Vector3.left * 2f;
				petObj.SetActive(true);
			}
			_pets.Clear();
			_pets.AddRange(FindObjectsOfType<Pet>());

			UIManager ui = UIManager.Instance();
			if (ui != null)
			{
				ui.open("LevelUI");
			}

			GameManager game = PersistentSingleton<GameManager>.Instance;
			if (game.player != null)
			{
				game.player.RecordTasksState();
				AddProgress(AchievementTargetType.ENTER_LEVEL, 1, 0, 0);
			}
		}

		/// <summary>The player's chosen animal, when its config lets it be ridden from the start.</summary>
		protected virtual void MountStartAnimal(Vector3 start)
		{
			GameObject animalObj = _preLoader.GetAnimal();
			if (animalObj == null)
			{
				return;
			}
			Animals animal = animalObj.GetComponent<Animals>();
			AnimalData data;
			if (animal == null || !PersistentSingleton<ConfigManager>.Instance.getAnimalMap().TryGetValue(_preLoader.AnimalID, out data))
			{
				return;
			}
			AnimalLevelUpData rideData = Animals.GetRideData(data.speciesID);
			if (rideData == null || !rideData.canRideAtStart)
			{
				return;
			}
			animal.ID = data.id;
			animalObj.transform.SetParent(null);
			animalObj.transform.position = start;
			animalObj.SetActive(true);
			animal.SetSnaper(true);
		}

		protected Vector3 StartPoint()
		{
			return StartingPosition != null ? StartingPosition.position : transform.position;
		}

		#endregion

		#region frame

		protected virtual void Update()
		{
			UpdateShortPause();
			UpdateEffects();
			CheckLostMount();
			if (status != GameStatus.GameInProgress)
			{
				return;
			}
			float dt = Time.deltaTime;
			if (dt <= 0f)
			{
				return;
			}

			if (Speed < _levelMaxSpeed)
			{
				Speed = Mathf.Min(_levelMaxSpeed, Speed + _levelAccelerate * dt);
				_acceleTime += dt;
			}
			else if (Speed > _levelMaxSpeed)
			{
				Speed = Mathf.Max(_levelMaxSpeed, Speed - _levelAccelerate * dt);
			}
			if (_extraSpeed > 0f && Time.time >= _extraSpeedEnd)
			{
				_extraSpeed = 0f;
			}

			float passed = groundSpeed * dt * ScorePerUnit;
			score += passed;
			ReportDistance(passed);

			LevelUI ui = GetLevelUI();
			if (ui != null)
			{
				ui.RefreshPoints();
				if (ui.skillCD != null && CurrentPlayableCharacter != null)
				{
					ui.skillCD.fillAmount = CurrentPlayableCharacter.getSkillCDAmount();
				}
			}

			if (_uniqueSpawner != null && !_uniqueStarted && OtherSpawnersDone())
			{
				_uniqueStarted = true;
				_uniqueSpawner.SetSpawn();
			}
		}

		/// <summary>
		/// A mount that went out of play while ridden (recycled, destroyed) leaves the hero on foot.
		/// </summary>
		protected void CheckLostMount()
		{
			PlayableCharactor hero = CurrentPlayableCharacter;
			if (hero == null || !hero.IsRiding)
			{
				return;
			}
			PlayableCharactor mount = hero.Mount;
			if (mount != null && mount.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mount != null && mount.IsRided)
			{
				mount.SetRided(false);
			}
			else
			{
				hero.SetRiding(false);
			}
			SwapPlayer(0, false, true);
		}

		protected void ReportDistance(float passed)
		{
			_distanceToReport += passed;
			if (_distanceToReport < 1f)
			{
				return;
			}
			int whole = Mathf.FloorToInt(_distanceToReport);
			_distanceToReport -= whole;
			int rideSpecies = CurrentAnimalCharacter != null ? CurrentAnimalCharacter.SpeciesID : 0;
			AddProgress(AchievementTargetType.DISTANCE, whole, rideSpecies, 0);
		}

		#endregion

		#region speed

		protected void SetSpeedParams(CharactorData data)
		{
			_levelAccelerate = data != null && data.levelAccelerate > 0 ? data.levelAccelerate : SpeedAcceleration;
			_levelMaxSpeed = data != null && data.levelMaxSpeed > 0 ? data.levelMaxSpeed : MaximumSpeed;
		}

		public float GetInitSpeed()
		{
			return InitialSpeed;
		}

		public float GetMaxSpeed()
		{
			return _levelMaxSpeed;
		}

		/// <summary>Seconds the level has spent speeding up.</summary>
		public float GetAcceleTime()
		{
			return _acceleTime;
		}

		/// <summary>A boost of acc percent of the speed for time seconds (a later one replaces it).</summary>
		public void StartExtraAcc(float acc, float time)
		{
			_extraSpeed = Speed * acc / 100f;
			_extraSpeedEnd = Time.time + time;
		}

		/// <summary>
		/// The run's level: how many of LevelLvScores the score has reached, at least 1 (and no more
		/// than the level's silver coin table has entries).
		/// </summary>
		public int GetCurLevelLv()
		{
			int lv = 0;
			if (LevelLvScores != null)
			{
				for (int i = 0; i < LevelLvScores.Length; i++)
				{
					if (score >= LevelLvScores[i])
					{
						lv++;
					}
				}
			}
			if (silver_coin_rate != null && silver_coin_rate.Length > 0)
			{
				lv = Mathf.Min(lv, silver_coin_rate.Length);
			}
			return Mathf.Max(1, lv);
		}

		#endregion

		#region pauses

		/// <summary>Pauses the game (opening PauseUI), or resumes it when paused.</summary>
		public void Pause()
		{
			if (status == GameStatus.GameInProgress)
			{
				status = GameStatus.Paused;
				Time.timeScale = 0f;
				UIManager ui = UIManager.Instance();
				if (ui != null)
				{
					ui.open("PauseUI");
				}
			}
			else if (status == GameStatus.Paused)
			{
				status = GameStatus.GameInProgress;
				RestoreTimeScale();
			}
		}

		/// <summary>A guide step stops the game's time until GuideResume.</summary>
		public void GuidePause()
		{
			_guidePaused = true;
			Time.timeScale = 0f;
		}

		public void GuideResume()
		{
			_guidePaused = false;
			RestoreTimeScale();
		}

		/// <summary>Stops the game's time for t real seconds (the jolt of a dismount).</summary>
		public void SetShortPause(float t)
		{
			IsShortPause = true;
			_shortPauseEnd = Time.unscaledTime + t;
			Time.timeScale = 0f;
		}

		protected void UpdateShortPause()
		{
			if (IsShortPause && Time.unscaledTime >= _shortPauseEnd)
			{
				IsShortPause = false;
				RestoreTimeScale();
			}
		}

		protected void RestoreTimeScale()
		{
			if (status != GameStatus.Paused && !_guidePaused && !IsShortPause)
			{
				Time.timeScale = 1f;
			}
		}

		#endregion

		#region screen

		/// <summary>The camera's view in the world; false without a camera.</summary>
		protected bool GetView(out float left, out float right, out float bottom, out float top)
		{
			if (_camera == null)
			{
				_camera = Camera.main;
			}
			if (_camera == null)
			{
				left = right = bottom = top = 0f;
				return false;
			}
			Vector3 min = _camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
			Vector3 max = _camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
			left = Mathf.Min(min.x, max.x);
			right = Mathf.Max(min.x, max.x);
			bottom = Mathf.Min(min.y, max.y);
			top = Mathf.Max(min.y, max.y);
			return true;
		}

		/// <summary>A character dies once wholly past the screen's left or bottom edge by DeathMargin.</summary>
		public bool CheckDeathCondition(Bounds bounds)
		{
			float left, right, bottom, top;
			if (!GetView(out left, out right, out bottom, out top))
			{
				return false;
			}
			return bounds.max.x < left - DeathMargin || bounds.max.y < bottom - DeathMargin;
		}

		/// <summary>
		/// Whether a pooled object has left the level: behind the screen's left edge or below its
		/// bottom by distance, or ahead of the right edge by more than RecycleDistanceAhead plus
		/// distance.
		/// </summary>
		public bool CheckCondition(Bounds bounds, float distance)
		{
			float left, right, bottom, top;
			if (!GetView(out left, out right, out bottom, out top))
			{
				return false;
			}
			return bounds.max.x < left - distance
				|| bounds.max.y < bottom - distance
				|| bounds.min.x > right + RecycleDistanceAhead + distance;
		}

		/// <summary>
		/// Whether the bounds are wholly off the screen by offset: past its left edge only
		/// (vLeftOnly, what the player has passed) or past any edge.
		/// </summary>
		public bool CheckOutScreen(Bounds bounds, float offset, bool vLeftOnly)
		{
			float left, right, bottom, top;
			if (!GetView(out left, out right, out bottom, out top))
			{
				return false;
			}
			if (bounds.max.x < left - offset)
			{
				return true;
			}
			if (vLeftOnly)
			{
				return false;
			}
			return bounds.min.x > right + offset || bounds.max.y < bottom - offset || bounds.min.y > top + offset;
		}

		/// <summary>Whether any part of the bounds is on the screen.</summary>
		public bool GetExistInScreen(Bounds bounds)
		{
			float left, right, bottom, top;
			if (!GetView(out left, out right, out bottom, out top))
			{
				return false;
			}
			return bounds.max.x >= left && bounds.min.x <= right && bounds.max.y >= bottom && bounds.min.y <= top;
		}

		public bool GetBoundsInCamera(Bounds bounds)
		{
			return GetExistInScreen(bounds);
		}

		#endregion

		#region characters

		/// <summary>
		/// Makes the hero (vSpeciesID 0) or the animal the hero now rides the character the game
		/// follows: its top speed and acceleration, and the spawner groups for it (FLY ones for a
		/// flying animal, when the level has any). An animal got from a cage (not vAtStart) counts
		/// as saved. Back on foot after a dismount (vByOffRide) the hero cannot be killed for
		/// SafeTimeAfterSwap seconds, so what knocked the animal away does not kill it as well.
		/// </summary>
		public void SwapPlayer(int vSpeciesID, bool vAtStart, bool vByOffRide)
		{
			PlayableCharactor hero = CurrentPlayableCharacter;
			if (hero == null)
			{
				return;
			}
			if (vSpeciesID == 0)
			{
				CurrentAnimalCharacter = null;
				if (hero.IsRiding && hero.Mount != null)
				{
					hero.Mount.SetRided(false);
				}
				SetSpeedParams(PersistentSingleton<ConfigManager>.Instance.getHeroData(HeroID));
				SetSpawnerGroups(SpawnerGroupType.PLAYER);
				if (vByOffRide)
				{
					_safeUntil = Time.time + SafeTimeAfterSwap;
				}
				return;
			}

			RideableAnimal animal = hero.Mount as RideableAnimal;
			if (animal == null)
			{
				return;
			}
			CurrentAnimalCharacter = animal;
			SetSpeedParams(Animals.GetRideData(vSpeciesID));
			SetSpawnerGroups(animal is JetAnimal || animal is Flappyer ? SpawnerGroupType.FLY : SpawnerGroupType.PLAYER);
			if (!vAtStart)
			{
				Animals saved = animal.GetComponent<Animals>();
				SaveAnimal(saved != null ? saved.ID : 0, vSpeciesID);
			}
		}

		protected virtual void SaveAnimal(int animalID, int speciesID)
		{
			if (animalID != 0 && !_newAnimals.Contains(animalID))
			{
				_newAnimals.Add(animalID);
			}
			AddProgress(AchievementTargetType.SAVE_ANIMAL, 1, 0, speciesID);
			PersistentSingleton<GuideManager>.Instance.OnSaveAnimal();
		}

		/// <summary>Whether the animal was saved in this level.</summary>
		public bool NewAnimalExist(int animalID)
		{
			return _newAnimals.Contains(animalID);
		}

		/// <summary>The animals saved in this level (config ids, each once).</summary>
		public int[] GetNewAnimals()
		{
			return _newAnimals.ToArray();
		}

		/// <summary>A free pooled animal of that config id (inactive), or null.</summary>
		public GameObject GetAnimalByID(int animalID)
		{
			if (_animalPooler == null)
			{
				_animalPooler = FindObjectOfType<AnimalPreLoadPooler>();
			}
			return _animalPooler != null ? _animalPooler.GetPooledGameObject(animalID) : null;
		}

		/// <summary>
		/// The hero on foot dies and the game is over (animals end their ride on their own);
		/// nothing happens outside a running game, to a dead or riding hero, or in the safe time.
		/// </summary>
		public void KillCharacter(PlayableCharactor character)
		{
			if (character == null || character.isDead || character != CurrentPlayableCharacter)
			{
				return;
			}
			if (status != GameStatus.GameInProgress || character.IsRiding || Time.time < _safeUntil)
			{
				return;
			}
			status = GameStatus.GameOver;
			IsShortPause = false;
			RestoreTimeScale();
			foreach (Pet pet in _pets)
			{
				if (pet != null)
				{
					pet.SetGameOver();
				}
			}
			character.Die(() => { }, OnHeroDeadEnd);
		}

		protected virtual void OnHeroDeadEnd(PlayableCharactor hero)
		{
			StartCoroutine(AfterDeath());
		}

		protected virtual IEnumerator AfterDeath()
		{
			yield return new WaitForSeconds(ReviveDelay);
			GameManager game = PersistentSingleton<GameManager>.Instance;
			bool canRevive = _revives < MaxReviveCount && game.player != null && game.LevelGuideComplete();
			UIManager ui = UIManager.Instance();
			BaseUI revive = canRevive && ui != null ? ui.getUIByName("ReviveUI") : null;
			if (revive != null)
			{
				revive.open(new UI_Delegate(OnReviveEnd));
			}
			else
			{
				ShowGameOver();
			}
		}

		/// <summary>ReviveUI's answer: (true, byWatchAds) to revive, (false) to give up.</summary>
		protected virtual void OnReviveEnd(object[] args)
		{
			bool revive = args != null && args.Length > 0 && args[0] is bool && (bool)args[0];
			bool byAds = args != null && args.Length > 1 && args[1] is bool && (bool)args[1];
			if (!revive)
			{
				ShowGameOver();
				return;
			}
			// A gold revive is paid when the level is left: the exit message counts it.
			if (!byAds)
			{
				reviveUseCount++;
			}
			ReviveHero();
		}

		/// <summary>Back at the start point, alive, with the screen cleared.</summary>
		protected virtual void ReviveHero()
		{
			PlayableCharactor hero = CurrentPlayableCharacter;
			if (hero == null)
			{
				return;
			}
			_revives++;
			_photo = null;
			hero.Revive();
			hero.SetPosition(StartPoint());
			ClearSpawnerObjects(true);
			_safeUntil = Time.time + SafeTimeAfterSwap;
			status = GameStatus.GameInProgress;
			foreach (Pet pet in _pets)
			{
				if (pet != null)
				{
					pet.Revive();
				}
			}
			AddProgress(AchievementTargetType.USE_RELIVE, 1, 0, 0);
		}

		protected virtual void ShowGameOver()
		{
			if (_gameOverShown)
			{
				return;
			}
			_gameOverShown = true;
			status = GameStatus.GameOver;
			UIManager ui = UIManager.Instance();
			if (ui == null)
			{
				return;
			}
			GameOverUI gameOver = ui.getUIByName("GameOverUI") as GameOverUI;
			if (gameOver != null && _photo != null)
			{
				gameOver.SetPhoto(_photo);
			}
			bool guideDone = PersistentSingleton<GameManager>.Instance.player != null && PersistentSingleton<GameManager>.Instance.LevelGuideComplete();
			ui.open("GameOverUI", score, gold, _newAnimals.Count, PrizeCage, guideDone);
		}

		/// <summary>
		/// The end of the guide level: the hero stops riding, cheers and flies off; then onEnd.
		/// </summary>
		public void SetGuideFadeOut(UnityAction onEnd)
		{
			status = GameStatus.GameOver;
			PlayableCharactor hero = CurrentPlayableCharacter;
			if (hero == null)
			{
				if (onEnd != null) onEnd();
				return;
			}
			if (CurrentAnimalCharacter != null && CurrentAnimalCharacter.IsRided)
			{
				CurrentAnimalCharacter.OffRideNotPause();
				CurrentAnimalCharacter = null;
			}
			hero.OnSetVictory();
			hero.FlyOut(onEnd);
		}

		/// <summary>The level is being left: time runs again and nothing more happens in it.</summary>
		public void OnExitLevel()
		{
			status = GameStatus.GameOver;
			IsShortPause = false;
			_guidePaused = false;
			Time.timeScale = 1f;
			StopAllCoroutines();
		}

		/// <summary>
		/// Takes a photo of the hero after delay seconds, with a chance of rate in 100, for the
		/// results screen; one at a time.
		/// </summary>
		public void CreatePhoto(int rate, float delay)
		{
			if (status != GameStatus.GameInProgress || _photoPending || CurrentPlayableCharacter == null)
			{
				return;
			}
			if (Random.Range(0, 100) >= rate)
			{
				return;
			}
			CaptureManager capture = PersistentSingleton<CaptureManager>.Instance;
			_photoPending = true;
			Vector3 pos = CurrentPlayableCharacter.transform.position;
			pos.z = _camera != null ? _camera.transform.position.z : -10f;
			StartCoroutine(capture.CaptureByCamera(pos, new Rect(0, 0, PhotoSize.x, PhotoSize.y), texture =>
			{
				_photo = texture;
				_photoPending = false;
			}, delay));
		}

		/// <summary>Whether a pet may jump now: in a running game, one time in two.</summary>
		public bool CanPetJump()
		{
			return status == GameStatus.GameInProgress && Random.value < 0.5f;
		}

		#endregion

		#region score, gold and tasks

		public void AddScore(int points, bool show)
		{
			score += points;
			if (show)
			{
				LevelUI ui = GetLevelUI();
				if (ui != null)
				{
					ui.setScoreAdd(points);
				}
			}
		}

		/// <summary>
		/// Adds gold and tells LevelUI (LevelAddGold): a bulk amount (vAccumulate) counts up on the
		/// display with a "+" note, a coin shows at once.
		/// </summary>
		public void AddGold(float amount, bool vAccumulate)
		{
			gold += amount;
			MMEventManager.TriggerIntEvent(Event.LevelAddGold, vAccumulate ? 1 : 0);
			if (vAccumulate)
			{
				LevelUI ui = GetLevelUI();
				if (ui != null)
				{
					ui.setGoldAdd((int)amount);
				}
			}
		}

		/// <summary>Coins picked, for the collect-gold tasks and achievements.</summary>
		public void AddGoldTask(int count)
		{
			AddProgress(AchievementTargetType.COLLECT_GOLD, count, 0, 0);
		}

		/// <summary>A whole coin group picked: the character may pay a bonus.</summary>
		public void ObtainAllGoldInAGroup(int count)
		{
			PlayableCharactor character = CurrentAnimalCharacter != null ? CurrentAnimalCharacter : CurrentPlayableCharacter;
			if (character != null)
			{
				character.OnSetGetAllGold(count, extra => AddGold(extra, true));
			}
		}

		public void AddKillEnemy()
		{
			AddProgress(AchievementTargetType.KILL_ENEMY, 1, 0, 0);
			OnDestroyed();
		}

		public void AddDestroyMissile()
		{
			AddProgress(AchievementTargetType.MISSILE_HURT, 1, 0, 0);
			OnDestroyed();
		}

		public void AddDestroyElectricNet()
		{
			OnDestroyed();
		}

		/// <summary>
		/// A missile passed by a character of that species (0 the hero) without hitting it; no task
		/// or achievement counts dodges.
		/// </summary>
		public void AddDodgeMissile(int speciesID)
		{
		}

		/// <summary>The ridden animal counts what it destroys, for its gold on dismount.</summary>
		protected void OnDestroyed()
		{
			if (CurrentAnimalCharacter != null)
			{
				CurrentAnimalCharacter.OnDestroyTap(extra => AddGold(extra, true));
			}
		}

		public void OnLevelTipGold(string text, UnityAction onEnd)
		{
			LevelUI ui = GetLevelUI();
			if (ui != null)
			{
				ui.AddTipItem(text, onEnd);
			}
			else if (onEnd != null)
			{
				onEnd();
			}
		}

		public void reduceSkillCD(float value)
		{
			if (CurrentPlayableCharacter != null)
			{
				CurrentPlayableCharacter.reduceSkillCD(value);
			}
		}

		/// <summary>Gold picked during a ride lengthens it, as the animal's config says.</summary>
		public void addRideTime()
		{
			if (CurrentAnimalCharacter != null)
			{
				CurrentAnimalCharacter.AddRideTime();
			}
		}

		public void OnGetPrizeCage()
		{
			PrizeCage++;
		}

		/// <summary>Prize cages opened so far, for a cage's odds.</summary>
		public int GetPrizeCage()
		{
			return PrizeCage;
		}

		public List<TaskCompleteRecord> GetTaskCompleteRecords()
		{
			return _taskRecords;
		}

		protected virtual void OnTaskComplete(int taskID)
		{
			GameManager game = PersistentSingleton<GameManager>.Instance;
			TaskData task = PersistentSingleton<ConfigManager>.Instance.getTaskData(taskID);
			if (task == null || game.player == null)
			{
				return;
			}
			int index = game.player.GetTaskIndexByID(taskID);
			if (index >= 0 && !_taskRecords.Exists(r => r.data == task))
			{
				_taskRecords.Add(new TaskCompleteRecord { index = index, data = task });
			}
			LevelUI ui = GetLevelUI();
			if (ui != null)
			{
				ui.CompleteTask(task);
			}
		}

		/// <summary>Task and achievement progress of a kind.</summary>
		protected void AddProgress(int targetType, float amount, int rideSpecies, int saveSpecies)
		{
			GameManager game = PersistentSingleton<GameManager>.Instance;
			if (game.player == null)
			{
				return;
			}
			game.ChangeTaskState(targetType, amount, rideSpecies, saveSpecies, SingletonClass<ChangeSceneManager>.Instance.currentMapID);
			game.ChangeAchievementState(targetType, amount);
		}

		#endregion

		#region spawners

		/// <summary>
		/// Turns on the spawner groups of the type (all of them if the level has none of it), or,
		/// while a unique spawner has its turn, only the groups holding it.
		/// </summary>
		protected void SetSpawnerGroups(int type)
		{
			_spawnerType = type;
			if (SpawnerGroups == null)
			{
				return;
			}
			bool anyOfType = false;
			foreach (SpawnerGroup group in SpawnerGroups)
			{
				if (group != null && group.type == type)
				{
					anyOfType = true;
				}
			}
			foreach (SpawnerGroup group in SpawnerGroups)
			{
				if (group == null)
				{
					continue;
				}
				bool on = _uniqueSpawner != null ? HoldsUnique(group) : (!anyOfType || group.type == type);
				group.SetEnable(on);
			}
		}

		protected bool HoldsUnique(SpawnerGroup group)
		{
			return _uniqueSpawner != null && group.spawners != null && System.Array.IndexOf(group.spawners, _uniqueSpawner) >= 0;
		}

		/// <summary>Whether the other spawners' objects are all gone, so the unique one can start.</summary>
		protected bool OtherSpawnersDone()
		{
			if (SpawnerGroups == null)
			{
				return true;
			}
			foreach (SpawnerGroup group in SpawnerGroups)
			{
				if (group == null || group.spawners == null)
				{
					continue;
				}
				foreach (Spawner spawner in group.spawners)
				{
					if (spawner != null && spawner != _uniqueSpawner && !spawner.GetPoolObjEndBehaviour())
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>Kills what the spawners put out: every group's (vAll) or the current type's.</summary>
		public void ClearSpawnerObjects(bool vAll)
		{
			if (SpawnerGroups == null)
			{
				return;
			}
			foreach (SpawnerGroup group in SpawnerGroups)
			{
				if (group != null && (vAll || group.type == _spawnerType))
				{
					group.Clear();
				}
			}
		}

		/// <summary>The coins in play that a magnet can pull.</summary>
		public List<AttractableObj> GetActiveGoldsInSpawners()
		{
			var result = new List<AttractableObj>();
			if (SpawnerGroups != null)
			{
				foreach (SpawnerGroup group in SpawnerGroups)
				{
					if (group != null)
					{
						result.AddRange(group.GetObjsByTypeInSpawners<AttractableObj>());
					}
				}
			}
			return result;
		}

		public bool GetCanSwitchUniqueSpawener()
		{
			return status == GameStatus.GameInProgress && _uniqueSpawner == null;
		}

		/// <summary>
		/// A unique spawner (a plane attack) takes its turn: the other groups stop, and once what
		/// they put out is gone it is told to spawn (SetSpawn).
		/// </summary>
		public void SwitchUniqueSpawner(UniqueSpawner spawner)
		{
			if (spawner == null || !GetCanSwitchUniqueSpawener())
			{
				return;
			}
			_uniqueSpawner = spawner;
			_uniqueStarted = false;
			SetSpawnerGroups(_spawnerType);
			MMEventManager.TriggerEvent(Event.SwitchUniqueSpawner);
		}

		/// <summary>The unique spawner's turn is over: the groups come back. True if it had the turn.</summary>
		public bool CancleUniqueSpawner()
		{
			bool had = _uniqueSpawner != null;
			_uniqueSpawner = null;
			_uniqueStarted = false;
			SetSpawnerGroups(_spawnerType);
			MMEventManager.TriggerEvent(Event.CancleUniqueSpawner);
			return had;
		}

		#endregion

		#region effects and ui

		/// <summary>
		/// An effect from Resources/LevelEffectPath + name, inactive, for the caller to place and
		/// turn on; it goes back for reuse LevelEffectLifeTime seconds later. A missing effect is an
		/// empty object of that name.
		/// </summary>
		public GameObject PlayLevelEffect(string name)
		{
			List<GameObject> list;
			if (!_effects.TryGetValue(name, out list))
			{
				_effects[name] = list = new List<GameObject>();
			}
			GameObject effect = null;
			foreach (GameObject candidate in list)
			{
				if (candidate != null && !candidate.activeSelf)
				{
					effect = candidate;
					break;
				}
			}
			if (effect == null)
			{
				GameObject prefab = Resources.Load(LevelEffectPath + name) as GameObject;
				effect = prefab != null ? Instantiate(prefab) : new GameObject(name);
				effect.SetActive(false);
				list.Add(effect);
			}
			_effectEnds[effect] = Time.time + LevelEffectLifeTime;
			return effect;
		}

		protected void UpdateEffects()
		{
			if (_effectEnds.Count == 0)
			{
				return;
			}
			foreach (KeyValuePair<GameObject, float> kv in new List<KeyValuePair<GameObject, float>>(_effectEnds))
			{
				if (kv.Key == null)
				{
					_effectEnds.Remove(kv.Key);
				}
				else if (Time.time >= kv.Value)
				{
					_effectEnds.Remove(kv.Key);
					kv.Key.SetActive(false);
				}
			}
		}

		protected LevelUI GetLevelUI()
		{
			UIManager ui = UIManager.Instance();
			return ui != null ? ui.getUI("LevelUI") as LevelUI : null;
		}

		#endregion
	}
}
