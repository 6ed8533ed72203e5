/*
 * Plays a scale animation through a list of key scales, giving each step between neighbours the
 * same duration. The static `ScaleTo` attaches the component on demand and forwards the call. The
 * instance `ScaleTo` ignores new requests while a previous sequence is unfinished. `Update` steps
 * the index forward each time a segment completes, and stops once the last key is reached.
 */
using UnityEngine;

namespace NORDEREN
{
    //! 物件通用 severals 縮放變化
    /*! 帶時間控制 */
    public class TweenItem : MonoBehaviour
    {
        static public void ScaleTo(GameObject Target, Vector3 []Sks, float Duraction = 0.5f)
        {
            // Reuses an existing component, so a busy one rejects the new sequence instead of
            // running two.
            TweenItem item = Target.GetComponent<TweenItem>();
            if (item == null)
            {
                item = Target.AddComponent<TweenItem>();
            }

            item.ScaleTo(Sks, Duraction);
        }

        void Awake()
        {
            myTarns = transform;
            skIndex = 0;            
        }

        void Update()
        {
            UpdateScale();
        }

        // Scale 溜表變換
        void UpdateScale()
        {
            if (Sks != null && Sks.Length > 1)
            {
                // The sequence is finished once the index reaches the last key. Later `ScaleTo`
                // calls are accepted from then on.
                if (skIndex == Sks.Length - 1)
                {//is done.
                    return;
                }

                currentTweenTime += Time.deltaTime;
                // Example: keys A, B, C with 0.5 s each take 1 s in total. Lerp clamps, so a `PT`
                // past 1 still lands exactly on the key.
                float PT = currentTweenTime / tweenDuraction;
                myTarns.localScale = Vector3.Lerp(Sks[skIndex], Sks[skIndex + 1], PT);

                if (PT >= 1)
                {
                    //進入下一個路段
                    currentTweenTime = 0;
                    skIndex++;
                }
            }
        }
        public void ScaleTo(Vector3[] Sks, float Duraction)
        {
            // Rejected when an earlier sequence is still running, when there are fewer than two
            // keys, or when the duration is 0 or less.
            if ((this.Sks != null && skIndex != this.Sks.Length - 1)|| Sks.Length <= 1 || Duraction <= 0)
            {//old path not action done.
                return;
            }

            this.Sks = Sks;
            myTarns.localScale = Sks[0];
            skIndex = 0;
            currentTweenTime = 0;
            tweenDuraction = Duraction;
        }

        int skIndex;
        float tweenDuraction;
        float currentTweenTime;
        Vector3[] Sks;
        Transform myTarns;
    }
}
