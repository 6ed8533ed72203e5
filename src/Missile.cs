/*
 * Runs a missile's warn-then-launch sequence and records when the player dodges it. SetOnEnable
 * places the first warning at the level's warning position on the missile's row, holds the missile
 * still and starts Flicker. While Flicker runs, Update drifts that warning toward the player's hit
 * height. Flicker then moves the missile to the warning's height, shows the second warning, waits
 * WarningTime and gives MovingObject a speed scaled by level speed. A Dodger callback marks a
 * dodge, which is credited once the missile leaves the screen, and OnDisable clears the phase
 * flags for reuse.
 */
namespace NORDEREN {
    using MoreMountains.Tools;
    using System.Collections;
    using UnityEngine;

    public class Missile : MonoBehaviour {
        public float MoveSpeed = 10f;
        public float MinSpeed = 1f;
        public float WarningFlickRate = 0.1f;
        public float FlickTime = 2f;
        public float WarningTime = 1f;
        public float ChasePlayerSpeed = 3f;

        [SerializeField]
        private GameObject Warning1 = null;

        [SerializeField]
        private GameObject Warning2 = null;

        [SerializeField]
        private GameObject Tailing;

        public Dodger dodger = null;

        [SerializeField]
        private AudioClip Warning1Sound;

        [SerializeField]
        private AudioClip MissileSound;

        public Wounder Wounder;

        protected bool _playerEnterDodge = false;
        protected bool _warning1 = false;
        protected bool _warning2 = false;
        protected Vector3 _warning2Pos;
        protected PlayableCharactor _player;
        protected MovingObject _movingObj = null;
        protected GameObject _warnPosObj = null;

        protected int _playerSpecies = -1;
        /// <summary>
        /// The missile stays motionless from creation until Flicker assigns a speed.
        /// </summary>
        private void Awake() {
            _movingObj = GetComponent<MovingObject>();
            if (_movingObj) {
                _movingObj.SetSpeed(0);
            }
        }

        private void OnEnable() {
            if(dodger != null) {
                // Assigning with = replaces any earlier handler, so enabling the missile again
                // does not stack callbacks. The value passed in is kept as the species credited on
                // a dodge.
                dodger.OnFindPlayer = (value) => {
                    _playerEnterDodge = true;
                    _playerSpecies = value;
                };
            }
        }

        void OnDisable() {
            if (Warning1 != null) {
                Warning1.SetActive(false);
            }
            if (Warning2 != null) {
                Warning2.SetActive(false);
            }

            if (Tailing != null) {
                Tailing.SetActive(false);
            }

            _warning1 = false;
            _warning2 = false;
            _player = null;
            _warnPosObj = null;

            _playerEnterDodge = false;
            _playerSpecies = -1;
        }

        public void SetOnEnable()
        {
            _player = null;
            if (_movingObj) {
                _movingObj.SetSpeed(0);               
            }
            _warnPosObj = LevelManager.Instance.WarningPosition;
            if (_warnPosObj != null)
            {
                Warning1.transform.position = new Vector3(_warnPosObj.transform.position.x, transform.position.y, _warnPosObj.transform.position.z);
            }
            if (Warning1 != null)
            {
                Warning1.SetActive(true);
            }
            if (Warning2 != null)
            {
                Warning2.SetActive(false);
            }
            StartCoroutine(Flicker());
        }

        private void Start() {
            
        }

        /// <summary>
        /// start coroutine when object enable
        /// </summary>
        private IEnumerator Flicker() {
            _warning1 = true;
            if (Warning1 == null) {
                yield return null;
            }
            if(PersistentSingleton<SoundManager>.Instance != null && Warning1Sound != null) {
                PersistentSingleton<SoundManager>.Instance.PlaySound(Warning1Sound, Warning1.transform.position);
            }
            Warning1.SetActive(true);
            // we set that object to active/inactive repeatedly to make it flicker
            bool initialEnable = Warning1.activeInHierarchy;
            // Each loop pass lasts two WarningFlickRate waits. The defaults (FlickTime 2, rate
            // 0.1) therefore give roughly ten on/off cycles.
            float flickerStop = Time.time + FlickTime;
            while (Time.time < flickerStop) {
                Warning1.SetActive(initialEnable);
                yield return new WaitForSeconds(WarningFlickRate);
                Warning1.SetActive(!initialEnable);
                yield return new WaitForSeconds(WarningFlickRate);
            }

            _warning1 = false;
            _warning2 = true;
            
            Warning1.SetActive(false);
            _warning2Pos = Warning1.transform.position;
            // Only the missile's y changes. This locks its row to where the first warning ended
            // after tracking the player.
            transform.position = new Vector3(transform.position.x, _warning2Pos.y, transform.position.z);
            Warning2.transform.position = _warning2Pos;
            Warning2.SetActive(true);
            yield return new WaitForSeconds(WarningTime);
            //Velocity
            float initLvSpeed = LevelManager.Instance.GetInitSpeed();
            float lvSpeed = LevelManager.Instance.Speed;
            float maxLvSpeed = LevelManager.Instance.GetMaxSpeed();
            // Maps level speed linearly, from MoveSpeed at the initial level speed down to
            // MinSpeed at the maximum. With the defaults 10 and 1, an initial speed of 5, a
            // maximum of 15 and a current speed of 10, the ratio is 0.5 and the speed is 0.5 * (1
            // - 10) + 10 = 5.5.
            float speed = ((lvSpeed - initLvSpeed) / (maxLvSpeed - initLvSpeed)) * (MinSpeed - MoveSpeed) + MoveSpeed;
            _movingObj.SetSpeed(speed);
            if (Tailing != null) {
                Tailing.SetActive(true);
            }
        }
        /// <summary>
        /// Is called on each frame
        /// </summary>
        public void Update() {
            // A Wounder with exactly zero HP deactivates the whole missile, and deactivation also
            // runs OnDisable's reset.
            if (Wounder != null && Wounder.GetHP() == 0) {
                StopCoroutine(Flicker());
                this.gameObject.SetActive(false);
                return;
            }

            if (_warning1 && GetPlayer() != null && Warning1 != null) {
                // Steps the first warning up or down toward the player's hit point at 2 units per
                // second, one step each frame.
                Vector3 dir = GetPlayer().GetHitPos().y < Warning1.transform.position.y ? Vector3.down : Vector3.up;
                Warning1.transform.position += dir * Time.deltaTime * 2f;
            }

            if (_warning2) {
                if (Warning2 != null) {
                    Warning2.transform.position = _warning2Pos;
                }
                // Warning2 is pinned to a fixed world point each frame, so its local x changes
                // only as its parent moves. When that reaches 0.2 the second warning hides and the
                // launch sound plays. It plays once because _warning2 is cleared.
                if(Warning2.transform.localPosition.x >= 0.2f) {
                    _warning2 = false;
                    Warning2.SetActive(false);
                    if(PersistentSingleton<SoundManager>.Instance != null && MissileSound != null) {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(MissileSound, Warning2.transform.position);
                    }
                }
            }

            //避開攻擊
            if(_playerEnterDodge && _playerSpecies >= 0 && LevelManager.Instance.CheckOutScreen(GetComponent<MoreMountains.Tools.PoolableObject>().GetBounds(), 0f, true)) {
                // A dodge is credited only after the missile's pooled bounds are off screen. The
                // flag and species then reset, so one dodge is counted once.
                LevelManager.Instance.AddDodgeMissile(_playerSpecies);
                _playerEnterDodge = false;
                _playerSpecies = -1;
            }
        }

        /// <summary>
        /// Caches the level's current playable character on first use. SetOnEnable and OnDisable
        /// clear the cache, so each launch reads it afresh.
        /// </summary>
        private PlayableCharactor GetPlayer() {
            if(_player == null) {
                _player = LevelManager.Instance.CurrentPlayableCharacter;
            }
            return _player;
        }
    }
}
