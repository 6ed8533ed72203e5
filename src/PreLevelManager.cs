using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

namespace NORDEREN
{
	/// <summary>
	/// Prepares a level's animals before its scene starts, and outlives scene loads. LoadPreAnimal
	/// (called as the level's scene is activated) works out which animals can be found in the
	/// level's cages: those of the level's map whose species is unlocked by this level or an
	/// earlier one of the map (SpeciesData.unchainlevel); a map without any (the guide level's)
	/// falls back to the first map's animals found from its first level. Preparation finishes on
	/// the next frame, and only then do the level's preloaders (LevelPreLoader,
	/// AnimalPreLoadPooler) build the hero, the pet and the pooled animals. GetAnimalID draws the
	/// animal for a new cage by the config weight, among those whose distance the run's score has
	/// reached.
	/// </summary>
	public class PreLevelManager : PersistentSingleton<PreLevelManager>
	{
		protected bool _prepareFinish;
		protected readonly List<int> _animalIDs = new List<int>();

		public void LoadPreAnimal(int levelID)
		{
			_prepareFinish = false;
			_animalIDs.Clear();
			_animalIDs.AddRange(FindLevelAnimals(levelID));
			if (_animalIDs.Count == 0)
			{
				int[] initMap = PersistentSingleton<ConfigManager>.Instance.getDiscreteData(Discrete.INIT_MAP);
				if (initMap != null && initMap.Length > 0)
				{
					MapData map = PersistentSingleton<ConfigManager>.Instance.getMapData(initMap[0]);
					if (map != null && map.levels != null && map.levels.Length > 0)
					{
						_animalIDs.AddRange(FindLevelAnimals(map.levels[0]));
					}
				}
			}
			StopAllCoroutines();
			StartCoroutine(FinishPrepare());
		}

		System.Collections.IEnumerator FinishPrepare()
		{
			yield return null;
			_prepareFinish = true;
		}

		public bool GetPrepareFinish()
		{
			return _prepareFinish;
		}

		/// <summary>The animals the level's cages can hold, each id once.</summary>
		public List<int> GetAnimalPrefabIDs()
		{
			return new List<int>(_animalIDs);
		}

		/// <summary>
		/// An animal for a cage, drawn by weight among the level's animals whose distance is at
		/// most the current score; 0 when there is none.
		/// </summary>
		public int GetAnimalID()
		{
			float score = Singleton<LevelManager>.Instance.score;
			ConfigManager config = PersistentSingleton<ConfigManager>.Instance;
			var candidates = new List<AnimalData>();
			int total = 0;
			foreach (int id in _animalIDs)
			{
				AnimalData data;
				if (!config.getAnimalMap().TryGetValue(id, out data) || data == null)
				{
					continue;
				}
				if (data.distance <= score && data.weight > 0)
				{
					candidates.Add(data);
					total += data.weight;
				}
			}
			if (total <= 0)
			{
				return _animalIDs.Count > 0 ? _animalIDs[0] : 0;
			}
			int roll = Random.Range(0, total);
			foreach (AnimalData data in candidates)
			{
				roll -= data.weight;
				if (roll < 0)
				{
					return data.id;
				}
			}
			return candidates[candidates.Count - 1].id;
		}

		/// <summary>
		/// Animals of the level's map whose species unlocks at this level or before it in the map
		/// (a species without an unlock level always counts).
		/// </summary>
		protected virtual List<int> FindLevelAnimals(int levelID)
		{
			var result = new List<int>();
			ConfigManager config = PersistentSingleton<ConfigManager>.Instance;
			int mapID = config.getMapByLevel(levelID);
			MapData map = config.getMapData(mapID);
			if (map == null || map.levels == null)
			{
				return result;
			}
			int levelIndex = System.Array.IndexOf(map.levels, levelID);
			foreach (SpeciesData species in config.getSpeciesMap().Values)
			{
				if (species == null || species.mapID != mapID || species.animalID == null)
				{
					continue;
				}
				if (species.unchainlevel != 0)
				{
					int unlockIndex = System.Array.IndexOf(map.levels, species.unchainlevel);
					if (unlockIndex < 0 || unlockIndex > levelIndex)
					{
						continue;
					}
				}
				foreach (int animalID in species.animalID)
				{
					if (!result.Contains(animalID) && config.getAnimalMap().ContainsKey(animalID))
					{
						result.Add(animalID);
					}
				}
			}
			return result;
		}
	}
}
