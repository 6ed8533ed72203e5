/*
 * Base for guide triggers: SendEvent asks GuideManager to add the guide EventId, and with
 * TriggerOnece set only the first call on a component gets through.
 */
using UnityEngine;
namespace NORDEREN
{ 
		public class GuideTrigger : MonoBehaviour {
			public int EventId;
			protected bool Tirggered;
			public bool TriggerOnece=true;
			void OnEnable () {
				Enable ();
			}

			protected virtual void Enable () {

			}

		public virtual void SendEvent () {
			if (TriggerOnece) {
							if (Tirggered) {
									return;
							}
							Tirggered = true;
					}
				if (PersistentSingleton<GuideManager> .Instance != null) {
					PersistentSingleton<GuideManager> .Instance.AddGuide(EventId);
				}
			}
			
		
		}
}
