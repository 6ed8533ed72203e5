/*
 * Shows a countdown label pinned beside a ridden animal. SetParam places it 0.7 world units right
 * of the ride position, converted to UI space, and UpdateTime writes the time. Update follows the
 * animal each frame. Once the animal is gone or no longer ridden, the watch removes itself from
 * the level UI and destroys itself, and _dead stops any further following.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace NORDEREN
{
    public class StopWatch : MonoBehaviour
    {
        [SerializeField]
        private Text TimeText;

        protected RideableAnimal _followAnimal;
        protected float _time;
        protected bool _dead;

        public void SetParam(RideableAnimal vAnimal, float vTime)
        {
            _followAnimal = vAnimal;
            _time = vTime;
            _dead = false;
            var pos = _followAnimal.GetRidePos() + Vector3.right * 0.7f;
            transform.position = Singleton<CameraManager>.Instance.SwitchWorldPos_WorldToUI(pos);
        }

        public void UpdateTime(float vTime)
        {
            _time = vTime;
            // Negative times clamp to zero, so -0.34 shows "0.0s", while F1 rounds 12.36 to
            // "12.4s".
            _time = Mathf.Max(_time, 0);

            var str = _time.ToString("F1");
            str += "s";

            TimeText.text = str;
        }

        public void Dead()
        {
            _dead = true;
            LevelUI vLevelUI = UIManager.Instance().getUIByName("LevelUI") as LevelUI;
            // The level UI is told first, while this object still exists, and the object is
            // destroyed last.
            vLevelUI.RemoveStopWatch(this);
            SetActive(false);
            GameObject.Destroy(gameObject);
        }

        public void SetActive(bool value)
        {
            if (gameObject.activeInHierarchy == value) return;
            gameObject.SetActive(value);
        }

        private void Update()
        {
            UpdatePos();
        }

        private void UpdatePos()
        {
            if (_dead) return;

            var deadFlag = false;

            if (_followAnimal != null)
            {
                if (_followAnimal.IsRided == true)
                {
                    var pos = _followAnimal.GetRidePos() + Vector3.right * 0.7f;
                    transform.position = Singleton<CameraManager>.Instance.SwitchWorldPos_WorldToUI(pos);
                }
                else
                {
                    deadFlag = true;
                    
                }
            }
            else
            {
                deadFlag = true;
            }


            if (deadFlag) 
            {
                Dead();
                return;
            }

        }
    }
}
