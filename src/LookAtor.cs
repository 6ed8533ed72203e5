/*
 * Moves the main camera from where it stood when `StartLookAt` was called toward a `LookAtParam`
 * target. Position and orthographic size blend together over the target's `LookAtTime`. When the
 * blend completes, the target is cleared and `onComplete` is invoked with null. `LookAtParam`
 * supplies the end camera size and duration from the target object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    public class LookAtParam : MonoBehaviour
    {
        public float orthographicSize = 3;
        public float LookAtTime = 2f;
    }

    public class LookAtor : MonoBehaviour
    {
        LookAtParam _currentLookAt;
        float _lookAtTime;
        UnityAction<object> _onComplete;
        bool _isLookingAt;
        Vector3 cameraPos;
        float cameraSize;


        public void StartLookAt(LookAtParam lookAt, UnityAction<object> onComplete)
        {
            // Calling again mid-move restarts from the camera's present position and size, and
            // replaces the callback.
            this._lookAtTime = 0;
            this._isLookingAt = true;
            this._currentLookAt = lookAt;
            this._onComplete = onComplete;
            this.cameraPos = Camera.main.transform.position;
            this.cameraSize = Camera.main.orthographicSize;
        }

        void StopLookAt()
        {
            this._lookAtTime = 0;
            this._isLookingAt = false;
            this._currentLookAt = null;
            if (this._onComplete != null)
            {
                // The callback stays stored after firing, so it runs again at the end of the next
                // look-at unless replaced.
                this._onComplete(null);
            }
        }

        public bool isLookAt
        {
            get { return _isLookingAt; }
        }

        void Update()
        {
            if (this._currentLookAt != null)
            {
                this._lookAtTime += Time.deltaTime;
                // Example: with `LookAtTime` 2, after 0.5 s `per` is 0.25. Lerp clamps, so the
                // frame where `per` reaches 1 lands exactly on the target.
                float per = this._lookAtTime / this._currentLookAt.LookAtTime;
                Camera.main.transform.position = Vector3.Lerp(this.cameraPos, this._currentLookAt.transform.position, per);
                Camera.main.orthographicSize = Mathf.Lerp(this.cameraSize, this._currentLookAt.orthographicSize, per);
                if (per >= 1)
                {
                    StopLookAt();
                }
            }
        }
    }
}
