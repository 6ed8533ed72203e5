using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
	/// <summary>
	/// An invisible graphic that catches touches over its rectangle; while it is disabled,
	/// touches pass through to what lies behind.
	/// </summary>
	public class TouchZone : Graphic
	{
		void OnEnable()
		{
			raycastTarget = true;
		}

		void OnDisable()
		{
			raycastTarget = false;
		}
	}
}
