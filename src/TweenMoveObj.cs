/*
 * Moves an object along a path of world positions, giving each segment its own duration. Sprite
 * colour and local scale can optionally blend along parallel arrays. `GetRefrence` attaches the
 * component and sets the end callback. `Move` snaps to the first waypoint and starts the path.
 * `Update` advances one segment at a time. On reaching the last waypoint it deactivates the
 * object, then calls the callback with it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    public class TweenMoveObj : MonoBehaviour
    {
        protected SpriteRenderer Sprite;
        protected Vector3[] _posPath;
        protected Color[] _colPath;
        protected Vector3[] _scalePath;
        protected float[] _duration = new float[2] { 0.2f, 1.3f };
        protected float[] _durationPath;
        protected bool _action;
        protected int _process;
        float currentTime;

        UnityAction<GameObject> OnEnd;

        public static TweenMoveObj GetRefrence(GameObject obj, UnityAction<GameObject> OnEndFun = null)
        {
            TweenMoveObj item = obj.GetComponent<TweenMoveObj>();
            if (item == null)
            {
                item = obj.AddComponent<TweenMoveObj>();
            }
            // Each call replaces the end callback, and passing null clears it.
            item.OnEnd = OnEndFun;
            return item;
        }

        protected virtual void Awake()
        {
            Sprite = GetComponentInChildren<SpriteRenderer>();
        }

        /// <summary>
        /// `vDuration` needs one entry per segment, and any colour or scale array needs one entry
        /// per position. A one-point path ends on the next `Update`.
        /// </summary>
        public virtual void Move(Vector3[] vPos, float[] vDuration, Color[] vColor = null, Vector3[] vSize = null)
        {
            _posPath = vPos;
            _colPath = vColor;
            _scalePath = vSize;
            _durationPath = vDuration;
            this.transform.position = _posPath[0];

            if (_colPath != null && Sprite != null)
            {
                Sprite.color = _colPath[0];
            }

            if (_scalePath != null)
            {
                this.transform.localScale = _scalePath[0];
            }
            _action = true;
            _process = 0;
            currentTime = 0;
        }

        private void Move()
        {

            currentTime += Time.deltaTime;
            // Example: a segment of 0.2 s reaches `PT` 0.5 after 0.1 s.
            float PT = currentTime / _durationPath[_process];
            Vector3 v3Pos = Vector3.Lerp(_posPath[_process], _posPath[_process + 1], PT);
            this.transform.position = v3Pos;

            if (_colPath != null)
            {
                Color color = Color.Lerp(_colPath[_process], _colPath[_process + 1], PT);
                if (Sprite != null)
                {
                    Sprite.color = color;
                }
            }

            if (_scalePath != null)
            {
                transform.localScale = Vector3.Lerp(_scalePath[_process], _scalePath[_process + 1], PT);
            }

            // The squared-distance test and `PT > 1` must both hold. Because Lerp clamps, once
            // `PT` passes 1 the position equals the waypoint, and the segment advances.
            if (MathAgent.getSqrDistance(v3Pos, _posPath[_process + 1]) <= 0.010000001f && PT > 1)
            {
                transform.position = _posPath[_process + 1];

                if (_colPath != null && Sprite != null)
                {
                    Sprite.color = _colPath[_process + 1];
                }
                if (_scalePath != null)
                {
                    transform.localScale = _scalePath[_process + 1];
                }
                _process++;
                currentTime = 0;
            }
        }

        protected virtual void Update()
        {
            if (_action)
            {
                // Done when the segment index reaches the last waypoint.
                if (_process == _posPath.Length - 1)
                {//Is Done
                    _action = false;
                    // The object is deactivated before `OnEnd` runs, so the callback sees it
                    // already inactive.
                    gameObject.SetActive(false);
                    if (OnEnd != null)
                    {
                        OnEnd(gameObject);
                    }
                    return;
                }

                Move();
            }

        }
    }
}
