using System.Collections.Generic;
using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// The costume effects a character shows in a level (Jetpack): InitialEffects sets the config
	/// effectData ids it carries, and each effect kind is shown or hidden by type (-1 always on, 0
	/// thrust, 1 glide, 2 landing dust). It keeps state only: which
	/// types show.
	/// </summary>
	public class EffectInterface : MonoBehaviour
	{
		public List<int> effects = new List<int>();
		public List<int> shownTypes = new List<int>();

		public virtual void InitialEffects(int[] ids)
		{
			effects = ids != null ? new List<int>(ids) : new List<int>();
			shownTypes.Clear();
		}

		public virtual void ShowEffectsByType(int type, Vector3 pos, bool vRestart)
		{
			if (!shownTypes.Contains(type))
			{
				shownTypes.Add(type);
			}
		}

		public virtual void HideEffectsByType(int type)
		{
			shownTypes.Remove(type);
		}
	}
}
