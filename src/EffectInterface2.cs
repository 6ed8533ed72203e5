using System.Collections.Generic;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// The effects shown on a character outside the levels (the dress-up preview): the config
	/// effectData ids now playing. SetEffects replaces them all.
	/// </summary>
	public class EffectInterface2 : MonoBehaviour
	{
		public List<int> effects = new List<int>();

		public void SetEffects(List<int> ids)
		{
			effects = ids != null ? new List<int>(ids) : new List<int>();
		}
	}
}
