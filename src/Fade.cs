/*
 * FadeIn shrinks fadeObj from a 6x6 scale to zero over fadeInTime; FadeOut grows it back over
 * fadeOutTime.
 */
using UnityEngine;

namespace NORDEREN
{
	public class Fade : MonoBehaviour
	{
		public GameObject fadeObj;
		public float fadeInTime = 0.5f;
		public float fadeOutTime = 2.0f;

		public void FadeIn()
		{
			Utils.ScaleTo(fadeObj, new Vector3(6, 6, 1), Vector3.zero, fadeInTime);
		}

		public void FadeOut()
		{
			Utils.ScaleTo(fadeObj, Vector3.zero, new Vector3(6, 6, 1), fadeOutTime);
		}
	}
}
