/*
 * Animates an extending chain. FlyOut moves this object along local x toward a point _MaxDis to
 * the left while links appear one by one, then it retracts by itself and hides them in reverse.
 * Start builds the links, Update drives both phases, and isEnd reports when neither phase runs.
 * FlyBack can also be called during fly-out to retract early.
 */
using UnityEngine;
using System.Collections.Generic;
using NORDEREN;
public class Chain : MonoBehaviour
{
    public GameObject chainPre;
    public int chainCount = 10;
    public float flyOutSpeed = -5;
    public float space = 0.25f;
    public float flyBackSpeed = 5f;

    private List<GameObject> chains;
    private bool _isFlyOut;
    private float _MoveDis = 0f;
    private bool _isFlyBack;
    private float _MaxDis = 0f;
    private float _Target;
    private Vector3 _InitPos;

     public AudioSource audio;
     public Animator pawAnimator;
    public GameObject flyEffect;

    /// <summary>
    /// Links sit at local x = space, 2×space and so on, and _MaxDis becomes the total length: 10
    /// links × 0.25 gives 2.5 units.
    /// </summary>
    void Start()
    {
        chains = new List<GameObject>();
        Vector3 offset = Vector3.zero;
        for (int i = 0; i < chainCount; i++)
        {
            var chain = GameObject.Instantiate(chainPre);
            chains.Add(chain);
            chain.transform.parent = transform;
            chain.transform.localPosition = new Vector3(offset.x + space, 0, 0);
            chain.SetActive(false);
            offset = chain.transform.localPosition;
            this._MaxDis += space;
        }
    }
    void OnEnable()
    {
        // An index of -1 means no link has been shown yet in the current pass.
        lastIndex = -1;
        currentIndex = -1;
        if(pawAnimator!=null)
        {
            pawAnimator.Play("open");
        }
    }
    /// <summary>
    /// Restarts the clip on each call so every link change makes its own sound. It is skipped while
    /// isPlayingVedio is set, and the pitch is only re-randomized for a nonzero offset.
    /// </summary>
    void PlaySound(float pitchOffset)
    {
         if (PersistentSingleton<AdmobManager>.Instance.isPlayingVedio)
         {
            return;
         }
         // we check if the sound has been added in the inspector
         if (audio)
         {
             audio.Stop();
             audio.Play();
             audio.volume = PersistentSingleton<SoundManager>.Instance.GetSfxVolume();
             if (pitchOffset != 0)
             {
                 audio.pitch = PersistentSingleton<SoundManager>.Instance.GetRandomPitch(pitchOffset);
             }
         }
     }
     private void hide()
     {
        for (int i = 0; i < chainCount; i++)
        {
            GameObject chain = chains[i];
            chain.SetActive(false);
        }
     }
    public void FlyOut()
    {
        // A new fly-out is ignored while either phase is running.
        if (_isFlyOut || _isFlyBack)
        {
            return;
        }
        hide();
        _isFlyOut = true;
        // The target is _MaxDis to the left of the current position, and that position is also
        // saved as the point to return to.
        _Target = transform.localPosition.x - _MaxDis;
        _InitPos = transform.localPosition;
        _MoveDis = 0f;
        if(pawAnimator!=null)
        {
            pawAnimator.SetTrigger("open");
        }
        lastIndex = -1;
        currentIndex = -1;
        flyEffect.SetActive(true);
    }

    public void FlyBack()
    {
        // Resets the distance, so retraction always covers a full _MaxDis of travel even when
        // fly-out was cut short; the position is clamped at the saved start x.
        _isFlyOut = false;
        _isFlyBack = true;
        _MoveDis = 0f;
        pawAnimator.Play("close");
    }

    void FlyBacking()
    {
        if (!_isFlyBack)
        {
            return;
        }
        var shift = flyBackSpeed * Time.deltaTime;
        transform.localPosition += new Vector3(shift, 0, 0);
        _MoveDis += Mathf.Abs(shift);
        if (transform.localPosition.x >= _InitPos.x)
        {
            transform.localPosition = new Vector3(_InitPos.x, transform.localPosition.y, transform.localPosition.z);
        }
        // Uses the same progress-to-link mapping as fly-out, but realIndex counts from the far end
        // so the outermost link hides first; with 10 links, index 0 hides link 9.
        int index = (int)((_MoveDis * chainCount) / Mathf.Abs(_Target-_InitPos.x));
        if (index <= chainCount - 1)
        {
            if (currentIndex != index)
            {
                lastIndex = currentIndex;
                int realIndex = chainCount - 1 - index;
                if (realIndex < 0)
                {
                    realIndex = 0;
                }
                if (realIndex >= chainCount)
                {
                    realIndex = chainCount - 1;
                }
                chains[realIndex].SetActive(false);
                currentIndex = index;
                PlaySound(0.2f);

                // If one frame skipped several indices, the skipped links are hidden too, counting
                // from the far end.
                int step = currentIndex - lastIndex;
                if (step > 1)
                {
                    for (int i = 0; i < step; i++)
                    {
                        int ii = chainCount - 1 - (lastIndex + i);
                        if (ii >= 0 && ii < chainCount)
                        {
                            chains[ii].SetActive(false);
                        }
                    }
                }
            }
        }
        // Retraction ends after _MaxDis of travel, which makes isEnd true.
        if (_MoveDis >= _MaxDis)
        {
            _isFlyBack = false;
            flyEffect.SetActive(false);
        }
    }
    public bool  isEnd()
    {
        return (!_isFlyBack)&&(!_isFlyOut);
    }
     
     private int lastIndex = -1;
     private int currentIndex = -1;
    void FlyOuting()
    {
        if (!_isFlyOut)
        {
            return;
        }
        // flyOutSpeed defaults to a negative value, so x decreases; the distance is kept as an
        // absolute value.
        var shift = flyOutSpeed * Time.deltaTime;
        transform.localPosition += new Vector3(shift, 0, 0);
        _MoveDis += Mathf.Abs(shift);
        if(transform.localPosition.x <= _Target)
        {
            transform.localPosition = new Vector3(_Target, transform.localPosition.y, transform.localPosition.z);
        }

        // Progress maps to a link as moved distance × chainCount / total length: 0.6 of 2.5 units
        // with 10 links gives index 2. At full length the index equals chainCount and is skipped
        // by the check below.
        int index = (int)((_MoveDis * chainCount) / Mathf.Abs(_Target - _InitPos.x));
        if(index <= chainCount -1)
        {
            if(currentIndex != index)
            {
                lastIndex = currentIndex;
                int realIndex = index;
                if (realIndex < 0)
                {
                    realIndex = 0;
                }
                if (realIndex >= chainCount)
                {
                    realIndex = chainCount - 1;
                }
                chains[realIndex].SetActive(true);
                currentIndex = index;
                PlaySound(0.2f);
                // When one frame passes several indices, links lastIndex to currentIndex − 1 are
                // also shown; a lastIndex of -1 is skipped by the bounds check.
                int step = currentIndex - lastIndex;
                if(step > 1)
                {
                    for (int i = 0; i < step; i++)
                    {
                        int ii = (lastIndex + i);
                        if(ii >= 0 && ii< chainCount)
                        {
                             chains[ii].SetActive(true);
                        }
                    }
                }
            }
        }
        // Reaching full length switches straight to retraction with progress reset.
        if(_MoveDis >= _MaxDis)
        {
            _isFlyOut = false;
            _isFlyBack = true;
            _MoveDis = 0f;
        }
    }
    void Update()
    {
        // Fly-out runs first, so the frame that finishes it also takes the first retraction step.
        FlyOuting();
        FlyBacking();
    }
}
