/*
 * Builds a pool of inactive animal objects and hands them out by config ID. FillObjectPool does
 * not load anything itself: it creates the holder object and the list and raises a flag. Update
 * then polls PreLevelManager every frame, and on the first frame that reports ready it loads
 * PoolSize copies of each animal ID listed. Each copy is loaded through ResManager, deactivated
 * and parented under the holder. GetPooledGameObject scans the PreLoadObj entries for an inactive
 * match and can load one more when none is free.
 */
using MoreMountains.Tools;
using UnityEngine;
using System.Collections.Generic;

namespace NORDEREN
{
	public class AnimalPreLoadPooler : ObjectPooler
	{	
		
        protected GameObject _waitingPool;
        protected int _currentIndex;
        protected List<PreLoadObj> _prePoolObjs;
        /// <summary>
        /// Raised by CheckFillObjs and cleared after the single fill, so each CheckFillObjs call
        /// leads to one batch.
        /// </summary>
        protected bool _startCheckPrepare;

        public int PoolSize = 1;
        public bool CanExpand = true;

        /// <summary>
        /// Prefix joined with AnimalData.display to form the resource path passed to
        /// ResManager.Load.
        /// </summary>
        string path = "Charactor/Animals/";

        protected override void FillObjectPool()
        {
            CheckFillObjs();
        }

        protected virtual void Update()
        {
            if (_startCheckPrepare && PreLevelManager.Instance != null)
            {
                if ( PreLevelManager.Instance.GetPrepareFinish())
                {
                    FillObjs();
                    // Cleared right after filling so later frames do not load another batch.
                    _startCheckPrepare = false;
                }
            }
        }

        /// <summary>
        /// Generates and stores poolsize * ID
        /// </summary>
        protected virtual void CheckFillObjs()
        {
            _waitingPool = new GameObject("[MultipleObjectPooler] " + this.name);
            _prePoolObjs = new List<PreLoadObj>();
            _startCheckPrepare = true;
        }

        private void FillObjs()
        {
            List<int> ids = new List<int>();
            if (PreLevelManager.Instance != null)
            {
                ids = PreLevelManager.Instance.GetAnimalPrefabIDs();
                // The nested loops load ids.Count × PoolSize objects; for example, IDs {5, 7} with
                // PoolSize 2 load four objects, two per ID.
                for (int i = 0; i < ids.Count; i++)
                {
                    for (int j = 0; j < PoolSize; j++)
                    {
                        AddOneObjectToThePool(ids[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an object to the pool, that will be reusable later on
        /// </summary>
        protected virtual GameObject AddOneObjectToThePool(int id)
        {

            GameObject tmp = null;
            AnimalData data =  PersistentSingleton<ConfigManager>.Instance.getAnimalData(id);

            if (PersistentSingleton<ResManager>.Instance != null)
            {
                tmp = PersistentSingleton<ResManager>.Instance.Load(path + data.display);

                // Objects start inactive because PreLoadObj.GetObjByID treats only inactive
                // objects as free to hand out.
                tmp.gameObject.SetActive(false);
                tmp.transform.parent = _waitingPool.transform;
                _prePoolObjs.Add(new PreLoadObj(id, tmp));
            }
           
            return tmp;
        }

        /// <summary>
        /// Returns a pooled gameobject if one is available.
        /// </summary>
        public virtual GameObject GetPooledGameObject(int id)
        {
            // then we look for an inactive object in the pool
            GameObject obj = null;
            // With an empty list nothing is searched and no expansion happens, so the method
            // returns null.
            if ( _prePoolObjs.Count > 0)
            {
                for (int i = 0; i < _prePoolObjs.Count; i++)
                {
                    obj = _prePoolObjs[i].GetObjByID(id);

                    if (obj != null)
                    {
                        return obj;
                    }
                    else
                    {
                        continue;
                    }
                }

                //if should expaned
                //just new obj and return
                if (CanExpand)
                {
                    // Reached only when no entry for this ID is inactive; the new object is
                    // already inactive and registered in the list.
                    obj = AddOneObjectToThePool(id);
                }
            }
         
            // if we haven't found any inactive object in the pool
            if (obj == null)
            {
                return null;
            }

            return obj;
        }
		
	}

    public class PreLoadObj{
        public int id;
        public GameObject obj;
        public PreLoadObj(int vId,GameObject vObj){
            id = vId;
            obj = vObj;
        }

        public GameObject GetObjByID(int vId){
            GameObject rlt = null;
            // ID 0 never matches, and an active object counts as in use, so only an inactive
            // object with the same nonzero ID is returned.
            if (id == vId && vId != 0)
            {
                rlt = !obj.activeInHierarchy ? obj : rlt;
            }

            return rlt;
        }
    }

}
