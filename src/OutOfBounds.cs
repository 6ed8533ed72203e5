using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN {
    /// <summary>
    /// This class is responsible for handling a poolable object that should be destroyed when it moves out of the level bounds.
    /// </summary>
    [RequireComponent(typeof(PoolableObject))]
    public class OutOfBounds : MonoBehaviour {
        // Events
        public UnityAction OnRunOutScreen;
        public UnityAction OnMoveOutLevel;
        public float DestroyDistanceBehindBounds = 5f;

        protected PoolableObject _poolObj;

        public virtual void Awake()
        {
            _poolObj = GetComponent<PoolableObject>();
        }

        public virtual void SetPoolObjOutLevel()
        {
            // Raises only OnRunOutScreen and, unlike OnMoveOutLevel, leaves it subscribed.
            if (OnRunOutScreen != null) {
                OnRunOutScreen();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Checked every frame, and the OnMoveOutLevel listener runs before Destroy is called.
            if (LevelManager.Instance.CheckCondition(_poolObj.GetBounds(), DestroyDistanceBehindBounds))
            {
                if (OnMoveOutLevel != null) {
                    OnMoveOutLevel();
                    // Cleared after firing so listeners run at most once; they must subscribe
                    // again after the object is reused.
                    OnMoveOutLevel = null;
                }

                _poolObj.Destroy();
            }
        }

        public virtual bool GetMoveOutOfScreen(bool value)
        {
            if (LevelManager.Instance.CheckOutScreen(_poolObj.GetBounds(), 0f, value)) {
                return true;
            }
            return false;
        }

        public virtual bool GetMoveInScreen()
        {
            return LevelManager.Instance.GetExistInScreen(_poolObj.GetBounds());
        }
    }
}
