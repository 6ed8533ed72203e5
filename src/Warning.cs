/*
 * Flashes a warning effect on and off for a set time, plays a warning sound, then reports the
 * caller's index through a callback. `SetWarning` stores the index, duration and callback, then
 * starts the `Flicker` coroutine. `Flicker` toggles the effect every `_flickRate` seconds until
 * the time runs out, then fires and clears the callback and hides the effect.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    public class Warning : MonoBehaviour
    {
        protected float _flickTime = 1f;
        protected float _flickRate = 0.1f;
        [SerializeField]
        private GameObject WarningEffect;
        [SerializeField]
        private AudioClip Warning1Sound;
        protected UnityAction<int> OnWarnEnd;
        protected int _callIndex;

        protected virtual void Awake()
        {
            if (WarningEffect != null)
                WarningEffect.SetActive(false);
        }

        public virtual void SetWarning(int vIndex, float vFlickTime, UnityAction<int> vWarnEnd)
        {
            _callIndex = vIndex;
            _flickTime = vFlickTime;
            if (WarningEffect != null)
            {
                WarningEffect.SetActive(true);
            }
            // Only the first callback is kept until it fires. A second call before then starts
            // another flicker but keeps the earlier callback.
            if (OnWarnEnd == null)
            {
                OnWarnEnd = vWarnEnd;
            }
            StartCoroutine(Flicker());
        }

        IEnumerator Flicker()
        {
            // Without an effect object, the coroutine ends at once and the callback never fires.
            if (WarningEffect == null)
                yield break;

            if (PersistentSingleton<SoundManager>.Instance != null && Warning1Sound != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(Warning1Sound, WarningEffect.transform.position, 0f);
            }

            WarningEffect.SetActive(true);
            // Read after activation, this is true when the parents are active. The loop alternates
            // between this value and its opposite.
            bool initialEnable = WarningEffect.activeInHierarchy;
            float flickerStop = Time.time + _flickTime;

            // Each pass lasts two `_flickRate` waits. With 1 s and 0.1 s that is about five on/off
            // cycles, and the last pass can run past the stop time.
            while (Time.time < flickerStop)
            {
                WarningEffect.SetActive(initialEnable);
                yield return new WaitForSeconds(_flickRate);
                WarningEffect.SetActive(!initialEnable);
                yield return new WaitForSeconds(_flickRate);
            }
            // Cleared after firing, so the next `SetWarning` can register a new callback.
            if (OnWarnEnd != null)
            {
                OnWarnEnd(_callIndex);
                OnWarnEnd = null;
            }
            WarningEffect.SetActive(false);
        }
    }
}
