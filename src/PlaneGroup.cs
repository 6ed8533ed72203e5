/*
 * Flies a group of enemy planes in from their start points, runs a scripted list of attack waves,
 * then flies them back and returns the group to its pool. Start creates one plane per Planes
 * entry. MoveIn sends the planes to their attack points, and when the last one arrives it sets the
 * flag that makes Update call Attack each frame. Attack waits out each wave's delay, triggers
 * every listed plane's warning and attack, and moves on when the wave's last attack finishes.
 * After the final wave or BreakAttack, MoveOut sends the planes home and calls the end callback.
 */
namespace NORDEREN
{
    using MoreMountains.Tools;
    using UnityEngine;
    using System.Collections.Generic;

    [System.Serializable]
    public class PlanesAndPos
    {
        public Vector3 InitPos;
        public Vector3 AttackPos;
    }
    [System.Serializable]
    public class AttackConfig
    {
        public float AttackDelay;
        public AttackData[] PlaneAttack;
    }
    [System.Serializable]
    public class AttackData
    {
        public int AttackCount;
        public float WarningTime = 0.5f;
        /// <summary>
        /// An index into the planes created in Start, so it must be below Planes.Count.
        /// </summary>
        public int PlaneIndex;
    }
    public class PlaneGroup : MonoBehaviour
    {
        [Header("plane")]
        public GameObject PlanePrefab;
        [SerializeField]
        [Header("attack")]
        public List<PlanesAndPos> Planes;
        [SerializeField]
        public List<AttackConfig> AttackArray;

        /// <summary>
        /// Built once in Start in the same order as Planes, so Planes[i] and EnemyPlanes[i]
        /// describe the same plane.
        /// </summary>
        protected List<EnemyPlane> EnemyPlanes;
        protected bool _moveIn;
        protected bool _moveOut;
        protected bool _startAttack;
        protected int _curAtkIndex;
        protected float _currentTime;
        protected bool _atkStart;
        protected bool _break;
        /// <summary>
        /// Shared countdown for MoveIn and MoveOut. It starts at the last plane index and each
        /// arrival callback decrements it, so the callback that sees 0 is the last arrival. With
        /// three planes the callbacks see 2, 1 and 0.
        /// </summary>
        protected int _planeIndex;
        protected int _attackIndex;
        protected UnityEngine.Events.UnityAction _groupActionEnd;

        /// <summary>
        /// Resets the phase flags when a pooled group is reused; the plane list built in Start is
        /// kept.
        /// </summary>
        protected virtual void OnEnable()
        {
            _moveIn = false;
            _moveOut = false;
            _startAttack = false;
            _curAtkIndex = 0;
            _currentTime = 0;
            _atkStart = false;
            _break = false;
        }

        // Use this for initialization
        void Start()
        {
            if(EnemyPlanes == null)
            {
                EnemyPlanes = new List<EnemyPlane>();
                if(Planes.Count>0 && PlanePrefab != null)
                {
                    for (int i = 0; i < Planes.Count; i++)
                    {
                        var obj = Instantiate(PlanePrefab,transform);
                        if(obj != null)
                        {
                            obj.transform.position = Planes[i].InitPos;
                            EnemyPlanes.Add(obj.GetComponent<EnemyPlane>());
                        }
                    }
                }
            }
        }

        public virtual void MoveIn(UnityEngine.Events.UnityAction GroupEnd)
        {
            if (_moveIn)
                return;
            _moveIn = true;
            _groupActionEnd = GroupEnd;

            _planeIndex = Planes.Count - 1;
            if (Planes != null && _planeIndex >= 0)
            {
                for (int i = 0; i <= _planeIndex; i++)
                {
                    EnemyPlanes[i].MoveTo(Planes[i].AttackPos, () =>
                    {
                        // Starting the attack here, rather than on the first arrival, keeps every
                        // plane in position before wave 0's delay begins.
                        if(_planeIndex == 0)
                        {
                            _startAttack = true;
                            _curAtkIndex = 0;
                            _currentTime = 0;
                            _atkStart = false;
                        }
                        _planeIndex--;
                    });
                }
            }
        }

        protected virtual void Attack()
        {
            if (_curAtkIndex < AttackArray.Count && !_break)
            {
                // The delay accumulates frame time only before a wave starts. The timer resets to
                // 0 when that wave's last attack completes.
                if (_currentTime < AttackArray[_curAtkIndex].AttackDelay)
                {
                    _currentTime += Time.deltaTime;
                }
                else
                {
                    if (!_atkStart)
                    {
                        _atkStart = true;
                        var atk = AttackArray[_curAtkIndex].PlaneAttack;
                        // Uses the same countdown pattern as _planeIndex. The completion that
                        // finds _attackIndex at 0 moves to the next wave and clears _atkStart, so
                        // the next delay starts counting.
                        _attackIndex = atk.Length - 1;
                        for (int i = 0; i < atk.Length; i++)
                        {
                            var plane = EnemyPlanes[atk[i].PlaneIndex];
                            if (plane != null)
                            {
                                plane.Warning(i, atk[i].WarningTime, (atkIndex) =>
                                {
                                    // The index handed back by Warning selects the attack entry,
                                    // which is why Warning is given i.
                                    plane.Attack(atk[atkIndex].AttackCount , ()=>
                                    {
                                        if(_attackIndex == 0)
                                        {
                                            _currentTime = 0;
                                            _atkStart = false;
                                            _curAtkIndex++;
                                        }
                                        _attackIndex--;
                                    });
                                });
                            }
                        }
                    }
                }
            }
            else
            {
                // Clearing _startAttack stops Update from calling Attack again, and clearing
                // _moveOut lets MoveOut run.
                _startAttack = false;
                _moveOut = false;
                MoveOut();
            }
        }

        protected virtual void MoveOut()
        {
            if (_moveOut)
                return;
            _moveOut = true;
            _planeIndex = Planes.Count - 1;
            if (Planes != null && _planeIndex >= 0)
            {
                for (int i = 0; i <= _planeIndex; i++)
                {
                    EnemyPlanes[i].MoveTo(Planes[i].InitPos, () =>
                    {
                        if(_planeIndex == 0)
                        {
                            if(_groupActionEnd != null)
                            {
                                _groupActionEnd();
                                _groupActionEnd = null;
                            }
                            // Once the last plane is home, the end callback runs once and the
                            // whole group goes back to its pool.
                            this.GetComponent<PoolableObject>().Destroy();
                        }
                        _planeIndex--;
                    });
                }
            }
        }

        public virtual void BreakAttack()
        {
            if (_break)
                return;
            // Clearing _moveOut lets Update's next MoveOut call proceed even after an earlier
            // move. The guard in MoveOut then stops the calls on later frames.
            _moveOut = false;
            _break = true;
            _startAttack = false;
            for(int i = 0;i< EnemyPlanes.Count; i++)
            {
                EnemyPlanes[i].BreakAttack();
            }
        }

        // Update is called once per frame
        protected virtual void Update()
        {
            if (_break)
            {
                MoveOut();
                return;
            }
            if (_startAttack)
                Attack();
        }
    }
}
