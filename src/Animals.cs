using UnityEngine;
using MoreMountains.Tools;

namespace NORDEREN
{
	/// <summary>
	/// Marks a pooled animal with its config id (AnimalData). SetSnaper hands it to the player:
	/// freed from its cage (and shown again, as the broken cage hides it), it gets its riding size and physics, the config values of the player's
	/// level of its species, and the hero mounts it (a ride in progress ends first, without the
	/// swap back to the hero); LevelManager.SwapPlayer then makes it the animal the input drives
	/// and, unless it is the level's starting mount, counts it as saved.
	/// </summary>
	public class Animals : MonoBehaviour
	{
		public int ID;

		public virtual void SetSnaper(bool vAtStart = false)
		{
			LevelManager level = Singleton<LevelManager>.Instance;
			PlayableCharactor hero = level.CurrentPlayableCharacter;
			RideableAnimal animal = GetComponent<RideableAnimal>();
			if (animal == null || hero == null || hero.isDead || animal.IsRided)
			{
				return;
			}
			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}

			AnimalData data = null;
			PersistentSingleton<ConfigManager>.Instance.getAnimalMap().TryGetValue(ID, out data);
			int speciesID = data != null ? data.speciesID : 0;

			RideableAnimal current = level.CurrentAnimalCharacter;
			if (current != null && current != animal && current.IsRided)
			{
				current.OffRideNotPause();
			}

			AnimalAdapter adapter = GetComponent<AnimalAdapter>();
			if (adapter != null && data != null)
			{
				adapter.SetAsCharactor(data.SwithToVector3(data.charactorSize));
			}
			animal.SpeciesID = speciesID;
			animal.InitialCharactorData(GetRideData(speciesID));
			animal.SetRided(true, hero);
			level.SwapPlayer(speciesID, vAtStart, false);
		}

		/// <summary>
		/// The config values (AnimalLevelUpData) of a species at the player's level of it; level 1
		/// for a species the player does not own. Null for an unknown species.
		/// </summary>
		public static AnimalLevelUpData GetRideData(int speciesID)
		{
			ConfigManager config = PersistentSingleton<ConfigManager>.Instance;
			SpeciesData species;
			if (!config.getSpeciesMap().TryGetValue(speciesID, out species) || species == null
				|| species.animalLevelUpID == null || species.animalLevelUpID.Length == 0)
			{
				return null;
			}
			int level = 1;
			GameManager game = PersistentSingleton<GameManager>.Instance;
			if (game != null && game.player != null)
			{
				SpeciesObj owned = game.player.GetSpeciesObj(speciesID);
				if (owned != null)
				{
					level = owned.level;
				}
			}
			int index = Mathf.Clamp(level - 1, 0, species.animalLevelUpID.Length - 1);
			return config.getAnimalLvUpData(species.animalLevelUpID[index]);
		}
	}
}
