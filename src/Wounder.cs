/*
 * Gives a level object hit points and a death sequence. `ReduceHealth` lowers health, plays a
 * wound effect and stops path movement. When health reaches 0 it hides listed effects, changes the
 * layer and knocks the body away with physics. It also raises death events, plays the death
 * animation and sound, and then disables the object at once or after `deadTime`. `Update` runs the
 * death countdown and ends the knockback. It returns the body to kinematic leftward motion once
 * its x velocity stops being positive. `OnEnable` resets health and physics, so the object can be
 * deactivated and enabled again for reuse.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using Spine;
using Spine.Unity;

namespace NORDEREN
{
    public class Wounder : MonoBehaviour
    {
        public int health = 1;
        private int _currentHealth = 1;
        public float deadTime = 1f;
        private float _currentDeadTime = 0;
        [SpineAnimation("", "")]
        public string defultAnimation = string.Empty;
        [SpineAnimation("", "")]
        public string deadAnimation = string.Empty;
        public bool canSecKill = true;
        public GameObject woundEffect;
        public AudioClip deadSound;
        AnimationInterface anim;
        RigidbodyInterface _rigidBodyInterface;
        MovingObject _MovingObj;
        public Vector2 HitForce;
        bool isHit = false;
        /// <summary>
        /// Captured in `Awake` so `OnEnable` can restore the layer that death replaces.
        /// </summary>
        int originLayer = -1;
        public EnemyCharactor Enemy;
        public delegate void WounderDelegate();
        public event WounderDelegate OnDeadStart;
        public event WounderDelegate OnDeadEnd;
        public event Wounder.WounderDelegate OnWounderEnd;
        public WounderType WounderType;
        ItemDisplay _itemDisplay;
        bool isItemDisplaying;
        PathMovement _pathMovement;
        public GameObject[] HideEffectsWhenDead;

        void Awake()
        {
            originLayer = gameObject.layer;
        }
        void Start()
        {
            // Unity runs `OnEnable` before `Start`, so on the first enable these references are
            // still null. The physics setup here covers that first time.
            anim = GetComponent<AnimationInterface>();
            _rigidBodyInterface = GetComponent<RigidbodyInterface>();
            _MovingObj = gameObject.GetComponent<MovingObject>();
            if (_rigidBodyInterface != null)
            {
                _rigidBodyInterface.EnableBoxCollider(true);
                _rigidBodyInterface.IsTriggerBoxCollider(true);
                _rigidBodyInterface.IsKinematic(true);
            }
            _itemDisplay = GetComponent<ItemDisplay>();
            _pathMovement = GetComponent<PathMovement>();
            isItemDisplaying = false;
        }

        void OnEnable()
        {
            // Re-enabling restores full health and clears the hit and item-display flags from a
            // previous death.
            _currentHealth = health;
            if (anim != null)
            {
                anim.PlayAnim(defultAnimation, true);
            }
            _currentDeadTime = 0;
            if (originLayer > -1)
            {
                gameObject.layer = originLayer;
            }
            if (_rigidBodyInterface != null)
            {
                _rigidBodyInterface.EnableBoxCollider(true);
                _rigidBodyInterface.IsTriggerBoxCollider(true);
                _rigidBodyInterface.IsKinematic(true);
            }
            if (_pathMovement != null)
            {
                _pathMovement.enabled = true;
            }
            isHit = false;
            isItemDisplaying = false;
        }

        void OnDisable()
        {

        }

        void Dead()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            // Counts down only after a death set `_currentDeadTime`. When item display is active,
            // this component does not deactivate the object.
            if (_currentDeadTime > 0)
            {
                _currentDeadTime -= Time.deltaTime;
                if (_currentDeadTime <= 0 && !isItemDisplaying)
                {
                    Dead();
                }
            }
            if (isHit && _rigidBodyInterface != null)
            {
                // The knockback pushes along +x by `HitForce.x`. Once x velocity falls to 0 or
                // below, the collider is disabled and the body goes kinematic. `MovingObject` then
                // moves it left at the level's ground speed.
                if (_rigidBodyInterface.Velocity.x <= 0)
                {
                    isHit = false;
                    _rigidBodyInterface.Velocity = Vector3.zero;
                    _rigidBodyInterface.EnableBoxCollider(false);
                    _rigidBodyInterface.IsKinematic(true);

                    if (_MovingObj != null)
                    {
                        _MovingObj.enabled = true;
                        _MovingObj.SetAccelerate(0);
                        _MovingObj.SetSpeed(LevelManager.Instance.groundSpeed);
                        _MovingObj.SetDirection(Vector3.left);
                    }
                }
            }
        }

        public bool ReduceCharactorHp(int value, Damager damager = null)
        {
            if (Enemy != null)
            {
                // Applies damage only when an `Enemy` is linked; `ReduceNoCharactorHp` is the
                // reverse case.
                return ReduceHealth(value, damager);
            }
            return false;
        }

        public bool ReduceNoCharactorHp(int value, Damager damager = null)
        {
            if (Enemy == null)
            {
                return ReduceHealth(value, damager);
            }
            return false;
        }

        public bool ReduceHealth(int value, Damager damager = null)
        {
            // Already dead: further hits are ignored and return false.
            if (_currentHealth <= 0)
            {
                return false;
            }

            // Returns true only on the hit that kills. Example: with health 3, a hit of 1 leaves 2
            // and returns false. A hit of 5 then clamps to 0 and returns true.
            _currentHealth -= value;

            // Runs before `isItemDisplaying` is set. For an item display, only the first hit shows
            // the wound effect.
            PlayWoundEffect();

            if (_pathMovement != null)
            {
                _pathMovement.enabled = false;
            }

            if (_itemDisplay != null)
            {
                isItemDisplaying = true;

                // Expects the parent to carry a `MovingObject`, whose speed is passed on.
                _itemDisplay.SetDead(transform.parent.GetComponent<MovingObject>().Speed);
            }

            if (_currentHealth <= 0)
            {
                _currentHealth = 0;
                HideEffect();
                gameObject.layer = 16;
                HitAway();
                // `OnDeadStart` fires only with a damager. For a player, the jetpack check and the
                // rideable check each raise it separately. A player with both components meeting
                // both conditions raises it twice.
                if (OnDeadStart != null && damager != null)
                {
                    //如果是站在恐龙背上的玩家 （includes 翼飞機、背包）
                    if (damager.player != null)
                    {
                        Jetpack jetpack = damager.player.transform.GetComponent<Jetpack>();
                        if (jetpack != null && !jetpack.IsRiding)
                        {
                            OnDeadStart();
                        }
                        RideableAnimal rideable = damager.player.transform.GetComponent<RideableAnimal>();
                        if (rideable != null && rideable.IsRided)
                        {
                            OnDeadStart();
                        }
                    }
                    else if (damager.animal != null && damager.animal.transform.GetComponent<RideableAnimal>() != null && damager.animal.transform.GetComponent<RideableAnimal>().IsRided)
                    {
                        OnDeadStart();
                    }
                }
                // With a death animation, `OnDeadEnd` fires when it completes. Without one, it
                // fires only when there is a damager. Without an `AnimationInterface`, it never
                // fires.
                if (anim != null)
                {
                    if (!string.IsNullOrEmpty(deadAnimation))
                    {
                        anim.PlayAnim(deadAnimation, false).Complete += delegate(TrackEntry a)
                        {
                            if (OnDeadEnd != null)
                            {
                                OnDeadEnd();
                            }
                        };
                    }
                    else if (OnDeadEnd != null && damager != null)
                    {
                        OnDeadEnd();
                    }
                }

                if (PersistentSingleton<SoundManager>.Instance != null && deadSound != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(deadSound, transform.position, 0.2f);
                }
                // A `deadTime` of 0 disables the object immediately. Otherwise the `Update`
                // countdown does it, unless item display is active.
                if (deadTime == 0 && !isItemDisplaying)
                {
                    Dead();
                }

                _currentDeadTime = deadTime;
                return true;
            }
            return false;
        }

        void HitAway()
        {
            if (isHit)
                return;
            // Set even without a rigidbody, which makes repeated calls do nothing.
            isHit = true;
            if (_rigidBodyInterface != null)
            {
                if (_MovingObj != null)
                {
                    _MovingObj.enabled = false;
                }
                _rigidBodyInterface.IsTriggerBoxCollider(false);
                _rigidBodyInterface.IsKinematic(false);
                // Leaving trigger and kinematic mode lets the added force throw the body right and
                // up.
                _rigidBodyInterface.AddForce(Vector3.right * HitForce.x + Vector3.up * HitForce.y);
            }
        }

        void PlayWoundEffect()
        {
            if (woundEffect != null && !isItemDisplaying)
            {
                GameObject item = Instantiate(woundEffect, transform.position, transform.rotation);
                if (item.GetComponent<MovingObject>() && GetComponent<MovingObject>())
                {
                    item.GetComponent<MovingObject>().Speed = GetComponent<MovingObject>().Speed;
                }
            }
        }

        public int GetHP()
        {
            return _currentHealth;
        }

        public void SecKill()
        {
            // Exactly 0 means already dead. A successful kill below drives health to exactly 0.
            if (_currentHealth == 0)
            {
                return;
            }
            if (!canSecKill)
            {
                // When instant kills are not allowed, only `OnWounderEnd` is raised and health
                // stays unchanged.
                if (OnWounderEnd != null)
                {
                    OnWounderEnd();
                }
                return;
            }
            //直接砍掉身體
            ReduceHealth(_currentHealth);
        }

        public virtual bool IsInScreen()
        {
            // Needs a `BoxCollider2D` on this object, and tests its bounds against the screen
            // through `LevelManager`.
            return LevelManager.Instance.GetExistInScreen(GetComponent<BoxCollider2D>().bounds);
        }

        void HideEffect()
        {
            // Null entries are skipped, and an empty or missing array hides nothing.
            if (HideEffectsWhenDead == null || HideEffectsWhenDead.Length <= 0)
            {
                return;
            }
            for (int i = 0; i < HideEffectsWhenDead.Length; ++i)
            {
                if (HideEffectsWhenDead[i] != null)
                {
                    HideEffectsWhenDead[i].SetActive(false);
                }
            }
        }
    }
}
