/*
 * Spawns a burst of coin or gem sprites that pop out around a start point and fly to an end point,
 * reusing instances from a shared pool. GenerateEffs takes each piece from GetObj, which returns
 * an inactive pooled copy of the prefab or instantiates and records a new one. It then drives the
 * piece with a TweenMoveObj whose completion calls OnEnd, which may play a sound.
 */
namespace NORDEREN {
    using MoreMountains.Tools;
    using UnityEngine;
    using System.Collections.Generic;
    
    public class MovingEffect : Singleton<MovingEffect>
    {
        public GameObject coin;
        public GameObject gem;
        private float minRadius = 0.2f;
        private float maxRadius = 2.0f;
        private float suspendDuration = 0.08f;
        private float extendDuration = 0.05f;
        private float moveDuration = 0.7f;

        /// <summary>
        /// Static, so the pool outlives any single instance of this component. Each entry pairs a
        /// prefab's instance id with one spawned copy.
        /// </summary>
        private static List<SaveObj> objList;

        public class SaveObj {
            public int id;
            public GameObject go;

            public SaveObj(int id, GameObject go) {
                this.id = id;
                this.go = go;
            }
        }

        private void OnEnd(GameObject go){
            // Range(0, 100) yields 0 to 99 and the test is <=, so 81 of 100 values play a randomly
            // chosen AudioSource clip from the object.
            int per = Random.Range(0, 100);
            int soundPer = 80;

            AudioSource[] audios = go.GetComponents<AudioSource>();
            if (audios.Length > 0) {
                int ran = Random.Range(0, audios.Length);
                if (per <= soundPer && audios[ran])
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(audios[ran].clip, Vector3.zero);
                }
            }
		}

        /// <summary>
        /// Generates the effs.
        /// </summary>
        public void GenerateEffs(Vector3 initPos , Vector3 endPos , int count , int type = 0 , float sizeRatio = 1.0f){
            if (objList == null) {
                objList = new List<SaveObj>();
            }
            if(count>0){
                for(int i = 0 ; i < count ; i ++){

                    // Type 0 picks the coin prefab; any other value picks the gem.
                    GameObject refObj = type == 0 ? coin : gem;
                    GameObject go = GetObj(refObj);

                    if (go != null) {
                        TweenMoveObj tween = TweenMoveObj.GetRefrence(go, this.OnEnd);
                        float ran = Random.Range (0f, 360f);
                        float radius = Random.Range (minRadius, maxRadius);
                        Vector3 pos = initPos+ radius * new Vector3 (Mathf.Cos (Mathf.Deg2Rad * ran), Mathf.Sin (Mathf.Deg2Rad * ran), 0f);
                        // Each piece extends for 0.05 s to a random point 0.2 to 2 units away,
                        // waits (count - i - 1) * 0.08 s, then flies to endPos in 0.7 s. With
                        // count 3 the waits are 0.16, 0.08 and 0, so later pieces leave first.
                        // Alpha rises from 0.1, and scale goes 1, 1.2, 1.2, then 0.8 times
                        // sizeRatio.
                        tween.Move(new Vector3[]{ initPos, pos, pos, endPos}, new float[] {extendDuration, (count-i-1)*suspendDuration, moveDuration}, new Color[] { new Color(1f, 1f, 1f, 0.1f), Color.white, Color.white, Color.white }, new Vector3[] {Vector3.one * sizeRatio,  1.2f * Vector3.one * sizeRatio, 1.2f * Vector3.one * sizeRatio, Vector3.one * 0.8f * sizeRatio});
                    }
                }                                 
            }           
        }

        private static GameObject GetObj(GameObject go) {
            GameObject res = null;
            int id = go.GetInstanceID();
            if (objList != null && objList.Count > 0) {
                // Walks backward so that removing destroyed entries does not skip the next one. A
                // copy is reused only while it is inactive in the hierarchy; otherwise a new one
                // is created.
                for (int i = objList.Count - 1; i >= 0; i--) {
                    SaveObj saveObj = objList[i];
                    if(saveObj.go == null) {
                        objList.Remove(saveObj);
                        continue;
                    }

                    if (saveObj.id == id && saveObj.go.activeInHierarchy == false) {
                        res = saveObj.go;
                        break;
                    }
                }
            }
            if(res == null) {
                res = CreateObj(go);
            }
            res.SetActive(true);
            return res;
        }

        private static GameObject CreateObj(GameObject go) {
            GameObject res = GameObject.Instantiate(go);
            objList.Add(new SaveObj(go.GetInstanceID(), res));
            return res;
        }
    }
}
