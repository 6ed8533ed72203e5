/*
 * Every frame, writes `_speed` into the `_FlowSpeedY` float of this renderer's material;
 * `Renderer.material` gives the renderer its own material instance.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

namespace NORDEREN
{

    public class Water : MonoBehaviour
    {

        [SerializeField]
        protected float _speed;

        private void Start()
        {
        }

        protected virtual void Update()
        {
            GetComponent<Renderer>().material.SetFloat("_FlowSpeedY", _speed);
        }
    }
}
