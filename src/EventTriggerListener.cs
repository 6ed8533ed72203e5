using UnityEngine;
using UnityEngine.EventSystems;

namespace NORDEREN
{
	/// <summary>
	/// Turns pointer events on a UI object into plain delegates: Get(obj).onClick = handler. A
	/// click is a press, then a release, then the click, so onDown, onUp and onClick run in that
	/// order.
	/// </summary>
	public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
	{
		public delegate void VoidDelegate(GameObject go);

		public VoidDelegate onClick;
		public VoidDelegate onDown;
		public VoidDelegate onUp;

		/// <summary>
		/// The object's listener, added on first use.
		/// </summary>
		public static EventTriggerListener Get(GameObject go)
		{
			EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
			if (listener == null)
			{
				listener = go.AddComponent<EventTriggerListener>();
			}
			return listener;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (onDown != null) onDown(gameObject);
			if (onUp != null) onUp(gameObject);
			if (onClick != null) onClick(gameObject);
		}
	}
}
