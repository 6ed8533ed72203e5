using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Small maths helpers for the level objects.
	/// </summary>
	public static class MathAgent
	{
		/// <summary>
		/// Sum of the first n terms after the first of a geometric sequence that starts at a1 with
		/// ratio q: a1*q + a1*q^2 + ... + a1*q^n. With a1 = 80 and q = 0.5 this gives 0, 40, 60,
		/// 70... for n = 0, 1, 2, 3, so a chance grows towards a1 without passing it. n below 1
		/// gives 0.
		/// </summary>
		public static float getSumOfGeometricSequence(float a1, float q, int n)
		{
			float sum = 0f;
			float term = a1;
			for (int i = 0; i < n; i++)
			{
				term *= q;
				sum += term;
			}
			return sum;
		}

		/// <summary>
		/// Squared distance between two points, cheaper than Vector3.Distance; compare it with a
		/// squared threshold (0.01 for 0.1 units).
		/// </summary>
		public static float getSqrDistance(Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude;
		}
	}
}
