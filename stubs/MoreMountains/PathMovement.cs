// Stand-in for the Corgi Engine's PathMovement: moves its object along PathElements (points
// relative to where it stood when enabled) at MovementSpeed units a second, back and forth. Wounder
// only turns it on and off.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class PathMovement : MonoBehaviour
    {
        public List<Vector3> PathElements = new List<Vector3>();
        public float MovementSpeed = 1f;

        Vector3 _origin;
        int _target;
        int _step = 1;
        bool _started;

        void OnEnable()
        {
            if (!_started) { _origin = transform.position; _started = true; }
        }

        void Update()
        {
            if (PathElements == null || PathElements.Count < 2) return;
            Vector3 goal = _origin + PathElements[_target];
            transform.position = Vector3.MoveTowards(transform.position, goal, MovementSpeed * Time.deltaTime);
            if ((transform.position - goal).sqrMagnitude > 1e-6f) return;
            if (_target + _step < 0 || _target + _step >= PathElements.Count) _step = -_step;
            _target += _step;
        }
    }
}
