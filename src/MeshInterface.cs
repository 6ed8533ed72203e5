/*
 * Flashes a mesh between its starting colour and _flickColor as a coroutine for a given duration,
 * then restores the starting colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NORDEREN
{
    public class MeshInterface : MonoBehaviour
    {
        [SerializeField] private MeshRenderer _meshRenderer;

        public Color _flickColor = Color.red;
        public float _flickSpeed = .1f;

        public IEnumerator Flicker(float _flickDuration)
        {
            // Returns without changing anything when there is no renderer or the material has no
            // _Color property.
            if (_meshRenderer == null)
                yield break;

            if (!_meshRenderer.material.HasProperty("_Color"))
                yield break;

            Color _initialColor = _meshRenderer.material.color;
            float _flickerStop = Time.time + _flickDuration;

            // The end time is checked only before each on/off pair, so the flashing can run up to
            // 2 × _flickSpeed past the duration. With 0.5 s and 0.1 s, pairs start at 0, 0.2 and
            // 0.4 s, and it ends near 0.6 s.
            while (Time.time < _flickerStop)
            {
                _meshRenderer.material.color = _initialColor;
                yield return new WaitForSeconds(_flickSpeed);
                _meshRenderer.material.color = _flickColor;
                yield return new WaitForSeconds(_flickSpeed);
            }

            _meshRenderer.material.color = _initialColor;
        }
    }
}
