using UnityEngine;
using MoreMountains.Tools;
namespace NORDEREN
{
	/// <summary>
	/// Tags a GameObject with the spawner group type it belongs to.
	/// </summary>
	public class SpawnerType : MonoBehaviour
	{
		public GV.SpawnerGroupType SpawnerGroupType;
	}
}
