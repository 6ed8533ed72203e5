/*
 * Every frame, moves an effect to the world position of a named Spine bone. With isInstantiate
 * set, the effect is cloned first and the clone is moved instead.
 */
using Spine.Unity;
using UnityEngine;

namespace NORDEREN
{
	public class EffectPosOnBone : MonoBehaviour
	{
		public SkeletonAnimation skeletonAnimation;
		public string BoneName = string.Empty;
		public Transform targetEffect;
		private Spine.Bone _bone;
		public bool isInstantiate;	
		// Use this for initialization
		void Start ()
		{
			// With an empty BoneName no bone is looked up, and Update then leaves the effect where
			// it is.
			if (BoneName.Length > 0)
			{
				_bone = skeletonAnimation.skeleton.FindBone(BoneName);			
			}
			if (isInstantiate)
			{
				GameObject go =	GameObject.Instantiate(targetEffect.gameObject);
				targetEffect = go.transform;
			}
		}

		public void SetVisiable(bool value)
		{
			targetEffect.gameObject.SetActive(value);
		}
		
		// Update is called once per frame
		void Update () {
			if (_bone != null)
			{
				Vector3 pos = _bone.GetWorldPosition(skeletonAnimation.transform);
				targetEffect.position = pos;
			}
		}
	}
}
