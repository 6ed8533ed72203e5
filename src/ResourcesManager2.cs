using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
	/// <summary>
	/// Loads prefabs from a Resources folder and hands them to a callback as one array, in the
	/// order asked for. A name with no prefab is left out (and logged), so the array can be
	/// shorter than the names; the objects are the prefabs themselves, to be instantiated.
	/// </summary>
	public class ResourcesManager2 : PersistentSingleton<ResourcesManager2>
	{
		/// <summary>
		/// Loads folder/name for each name on a later frame, as an asynchronous load completes,
		/// then calls back once with all of them.
		/// </summary>
		public void LoadPrefab(string folder, string[] names, UnityAction<Object[]> callback)
		{
			StartCoroutine(LoadLater(folder, names, callback));
		}

		/// <summary>
		/// Loads one prefab: on a later frame when isAsync, else at once, before returning.
		/// </summary>
		public void LoadPrefab(string folder, string name, UnityAction<Object[]> callback, bool isAsync = true)
		{
			string[] names = new string[] { name };
			if (isAsync)
			{
				StartCoroutine(LoadLater(folder, names, callback));
			}
			else
			{
				Finish(Load(folder, names), callback);
			}
		}

		IEnumerator LoadLater(string folder, string[] names, UnityAction<Object[]> callback)
		{
			yield return null;
			Finish(Load(folder, names), callback);
		}

		Object[] Load(string folder, string[] names)
		{
			List<Object> objs = new List<Object>();
			for (int i = 0; i < names.Length; i++)
			{
				string path = string.IsNullOrEmpty(folder) ? names[i] : folder + "/" + names[i];
				Object obj = Resources.Load(path);
				if (obj == null)
				{
					Debug.LogError("[ResourcesManager2] no prefab at Resources/" + path);
					continue;
				}
				objs.Add(obj);
			}
			return objs.ToArray();
		}

		void Finish(Object[] objs, UnityAction<Object[]> callback)
		{
			if (callback != null)
			{
				callback(objs);
			}
		}
	}
}
