using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Makes objects from the prefabs in Resources. Load gives a new instance every call, placed
	/// at the scene root for the caller to parent; Clone copies an object under the same parent.
	/// </summary>
	public class ResManager : PersistentSingleton<ResManager>
	{
		/// <summary>
		/// A new instance of the prefab at Resources/path, or null (logged) when there is none.
		/// </summary>
		public GameObject Load(string path)
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null)
			{
				Debug.LogError("[ResManager] no prefab at Resources/" + path);
				return null;
			}
			return Instantiate(prefab);
		}

		/// <summary>
		/// A copy of the object under the object's own parent, with the same local placement.
		/// </summary>
		public GameObject Clone(GameObject obj)
		{
			if (obj == null)
			{
				return null;
			}
			return Instantiate(obj, obj.transform.parent);
		}
	}
}
