/*
 * Loads the hero, the player's ridden animal and the current pet once level preparation is
 * finished, and keeps each one inactive under this object for later lookup. Start clears the
 * loaded flag and the list. Update checks PreLevelManager every frame, and the first time it
 * reports ready it runs the three creation steps in order. Each step takes an ID from
 * GameManager's player or a fixed value, builds a path from a folder prefix and the display name,
 * and stores the loaded object with its ID. GetHero, GetAnimal and GetPet look those IDs up in the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using NORDEREN;

namespace NORDEREN
{
    public class LevelPreLoader : MonoBehaviour
    {
        public string HeroPath = "Charactor/";
        public string AnimalPath = "Charactor/Animals/";
        public string PetPath = "Charactor/Pets/";

        /// <summary>
        /// Guards the creation steps so they run on one frame only, even though OnUpdate keeps
        /// being called.
        /// </summary>
        protected bool _loaded;
        protected int _heroID;
        protected int _animalID;
        protected int _petID;
        public int AnimalID{
            get{
                return _animalID;
            }
        }

        /// <summary>
        /// Pairs each loaded object with the ID it was created for; CreateObj fills it.
        /// </summary>
        protected List<PreLoadObj> ObjList;
        private void Start()
        {
            OnStart();
        }

        private void Update()
        {
            OnUpdate();
        }

        private void OnStart()
        {
            _loaded = false;
            ObjList = new List<PreLoadObj>();
        }

        /// <summary>
        /// once preparation has finished, create the hero, the initial animal and the pet
        /// </summary>
        private void OnUpdate()
        {

            if (PreLevelManager.Instance.GetPrepareFinish())
            {
                if (_loaded){
                    return;
                }
                _loaded = true;

                print("create hero");
                CreateHero();
                print("create firstAnimal");
                CreateInitAnimal();
                print("create pet");
                CreatePet();
            }

        }

        private void CreateHero()
        {
            // Fixed hero config ID; the hero is created only when ConfigManager returns data for
            // it.
            int heroID = 60101;
            HeroData heroData = PersistentSingleton<ConfigManager>.Instance.getHeroData(heroID);
            if(heroData != null){
                _heroID = heroID;
                CreateObj(_heroID,HeroPath + heroData.display);
            }
        }

        private void CreateInitAnimal()
        {
            int speciesId =  GameManager.Instance.player.rideSpeciesId;
            // A species ID of 0 skips animal creation, so _animalID is not set here.
            if (speciesId != 0)
            {
                List<AnimalData> vAniDataList = 
                    GameManager.Instance.player.GetAnimalDatasBySpecies(speciesId);
				if (vAniDataList != null && vAniDataList.Count > 0)
				{
					int seed = 1000;
					// Random.Range with ints excludes the upper bound. With 3 animals it yields 0
					// to 2999, and integer division by 1000 gives an index from 0 to 2.
					int index = Mathf.FloorToInt(Random.Range(0 * seed, vAniDataList.Count * seed) / seed);

					AnimalData curAniData = vAniDataList[index];
					_animalID = curAniData.id;
					if (curAniData != null)
					{
						CreateObj(_animalID,AnimalPath + curAniData.display);
					}
				}
            }
        }

        private void CreatePet()
        {
            int vPetID = GameManager.Instance.player.getCurPetID();
            if (vPetID != 0)
            {
                _petID = vPetID;
                PetData vPetData = PersistentSingleton<ConfigManager>.Instance.getPetData(_petID);
                if (vPetData != null)
                {
                    CreateObj(_petID, PetPath + vPetData.display);
                }
            }
        }

        void CreateObj(int id,string display){
            GameObject obj = PersistentSingleton<ResManager>.Instance.Load(display);

            if (obj != null)
            {
                // Stored inactive, so GetHero, GetAnimal and GetPet return the object in that
                // state.
                obj.gameObject.SetActive(false);
                obj.transform.parent = this.transform;
                ObjList.Add(new PreLoadObj(id,obj));
            }
        }

        public GameObject GetHero()
        {
            return GetObjByID(_heroID);
        }
        public GameObject GetAnimal()
        {
            return GetObjByID(_animalID);
        }
        public GameObject GetPet()
        {
            return GetObjByID(_petID);
        }

        /// <summary>
        /// Returns the first entry whose ID matches, whether active or not, or null when nothing
        /// was created for that ID.
        /// </summary>
        GameObject GetObjByID(int id){
            GameObject result = null;

			if (ObjList != null && ObjList.Count > 0)
            { 
                for (int i = 0; i < ObjList.Count; i++)
                {
                    if (ObjList[i].id == id)
                    {
                        result = ObjList[i].obj;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
