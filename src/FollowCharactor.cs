/*
 * Base component that splits setup into overridable hooks: Awake calls InitComponet, then Start
 * calls InitVariable followed by Init, so in subclasses component fetching precedes variable setup
 * and final initialization; every hook here is empty.
 */
using UnityEngine;
using MoreMountains.Tools;
namespace NORDEREN
{
    public class FollowCharactor : MonoBehaviour
    {
        public bool ifDebug;

        protected virtual void Awake()
        {
            InitComponet();
        }

        protected virtual void Start()
        {
            InitVariable();

            Init();
        }

        protected virtual void Update()
        {
        }

        protected virtual  void OnDrawGizmos()
        {

        }

        protected virtual void InitComponet()
        {
           
        }

        protected virtual void InitVariable()
        {
      
        }

        protected virtual void Init()
        {
         
        }
    }
}
