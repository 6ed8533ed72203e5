/*
 * Holds per-level speed and scoring settings that are edited in the inspector; the class contains
 * no logic.
 */
using UnityEngine;

namespace NORDEREN
{
	public class LevelCommonParam : MonoBehaviour
	{
		[Header("Speed")]
		public float PreSpeed = 10f;
		public float InitialSpeed = 10f;
		public float MaximumSpeed = 50f;

		public float SpeedAcceleration;
		public float ScoreAddRate = 0.25f;
		public float ScorePerSecond = 1f;
		public AnimationCurve SpeedCurve;
	}
}
