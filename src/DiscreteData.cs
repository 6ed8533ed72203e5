using UnityEngine;

namespace NORDEREN{
	/// <summary>
	/// One row of loose values, looked up by the ids in Discrete.
	/// </summary>
	public class DiscreteData : BasicData {
		[ConfigData]
		public int[] data;
	}
}
