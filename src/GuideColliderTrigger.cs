/*
 * Sends this trigger's guide event when a 2D collider enters whose tag equals triggerTag and which
 * carries a living PlayableCharactor.
 */
using UnityEngine;

namespace NORDEREN
{
	public class GuideColliderTrigger : GuideTrigger
	{
		public string triggerTag=string.Empty;
		
		protected virtual void OnTriggerEnter2D (Collider2D collision)
		{
			Trigger (collision.gameObject);
		}
		
		protected virtual void Trigger (GameObject collidingObject)
		{
			if (string.IsNullOrEmpty (triggerTag)||collidingObject.tag != triggerTag) {
				return;
			}
			
			PlayableCharactor pc=collidingObject.GetComponent<PlayableCharactor>();
			if(pc!=null&&!pc.isDead){
				// SpeciesID 0 counts only when not riding; above 0, only when ridden.
				if(pc.SpeciesID==0&&!pc.IsRiding||pc.SpeciesID>0&&pc.IsRided){
					SendEvent();
				}
			}
		}
	}
}
