/*
 * Pulls active gold pickups toward this object each frame and shows a range effect while any gold
 * is near. Update runs MagnetAttractableObj, which asks LevelManager for the active golds and
 * passes this transform and AttractLevel through SetTarget to each one within _attractDistance.
 * SetParams or SetParams2 sets the radius and rebuilds the particle effect together. SetActivate
 * turns the pull off and hides the effect.
 */
namespace NORDEREN
{
    using MoreMountains.Tools;
    using UnityEngine;
    public class Magnet : MonoBehaviour
    {
        public bool GizmosDeBug;
        public float _attractDistance;
        public int AttractLevel = 3;
        public GameObject Effect;
        protected GameObject _effect;
        public bool isInit;
        private bool IsActivate = true;
        /// <summary>
        /// With isInit set, the inspector value of _attractDistance builds the effect at start.
        /// Otherwise no effect exists until a setter is called, though a positive inspector radius
        /// still pulls gold.
        /// </summary>
        void Start()
        {
            if (isInit)
            {
                SetParams2(_attractDistance);
            }
        }
        protected virtual void Update()
        {
            MagnetAttractableObj();
        }

        protected virtual void MagnetAttractableObj()
        {
            if (!IsActivate)
            {
                SetEffectActive(false);
                return;
            }
            // A zero or negative radius returns before the effect is touched, so the effect keeps
            // whatever state it had.
            if (_attractDistance <= 0f)
                return;

            var objs = LevelManager.Instance.GetActiveGoldsInSpawners();
            bool isInRange = false;
            for (int i = 0; i < objs.Count; i++)
            {
                float d = Vector2.Distance((Vector2)transform.position, (Vector2)objs[i].transform.position);
                if (d <= _attractDistance)
                {
                    objs[i].SetTarget(AttractLevel, transform);
                }
                // The effect uses a wider band than the pull. With a radius of 3, gold at distance
                // 5 is not pulled but still turns the effect on. Nothing in this loop turns it off
                // again.
                if (d <= _attractDistance + 6f && isInRange == false)
                {
                    isInRange = true;
                }
            }
            if (isInRange)
            {
                SetEffectActive(true);
            }
        }

        protected virtual void SetEffectActive(bool value)
        {
            if (_effect != null)
            {
                if (_effect.activeSelf != value)
                    _effect.SetActive(value);
            }
        }

		public virtual void SetParams(float dis)
        {
            // Skips an unchanged radius so repeated calls don't spawn another effect; SetParams2
            // replaces it on every positive value.
            if (dis > 0 && dis != _attractDistance)
            {
                _attractDistance = dis;
                if (_effect != null) Destroy(_effect);
                _effect = CreateEffect(Effect, Vector3.zero);
                _effect.transform.SetParent(this.transform);
                _effect.transform.localPosition = Vector3.zero;
                var pex = _effect.GetComponent<ParticleSystem>();
                if (pex != null)
                {
                    // The particle size follows the radius, so a radius of 3 gives 3.9.
                    pex.startSize = _attractDistance * 1.3f;
                }
            }
        }

        public virtual void SetParams2(float dis) {
            if (dis > 0)
            {
                _attractDistance = dis;
                if (_effect != null) Destroy(_effect);
                _effect = CreateEffect(Effect, Vector3.zero);
                _effect.transform.SetParent(this.transform);
                _effect.transform.localPosition = Vector3.zero;
                var pex = _effect.GetComponent<ParticleSystem>();
                if (pex != null)
                {
                    pex.startSize = _attractDistance * 1.3f;
                }
            }
        }
        public void SetActivate(bool value) {
            IsActivate = value;
        }
		private GameObject CreateEffect(GameObject effectPrefabe, Vector3 pos)
		{
			GameObject go = GameObject.Instantiate (effectPrefabe);
			go.transform.position = pos;
			return go;
		}
    } 
}
