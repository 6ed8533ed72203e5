/*
 * On 2D trigger contact, damages a Wounder in a way chosen by which owner is set: the player, a
 * rideable animal, or neither. A true result from the reduce call counts as a kill and is reported
 * to LevelManager according to the target's WounderType. Hits made with no owner set are never
 * counted.
 */
using UnityEngine;
namespace NORDEREN
{
	public class Damager : MonoBehaviour
	{
        public PlayableCharactor player;
        public RideableAnimal animal;
		public int damage=1;
        void Start()
        {
        }

        void Update()
        {
           
        }

		protected  virtual void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEnter(other.gameObject);
        }
        private void TriggerEnter (GameObject collidingObject)
        {
			Wounder damageTar = collidingObject.GetComponent<Wounder>();
            if( damageTar == null)
            {
                return;
            }
			bool playerKillEnemy = false;
			bool animalKilleEnemy = false;
			if(player)
			{
				if(player.isSkillingAction())
				{
					if(damageTar.ReduceHealth(damage, this))
						playerKillEnemy = true;
					
				}
				else if (player.AlwaysAttack())
				{
					if(damageTar.ReduceCharactorHp(damage, this))
						playerKillEnemy = true;
				}
			}
			else if(animal)
			{
				// When ReduceCharactorHp returns false, a ridden daddy animal falls back to
				// ReduceHealth. An unridden daddy uses ReduceNoCharactorHp, and a non-daddy animal
				// deals damage only while ridden.
				if(animal.GetIsDaddy())
				{
					if (animal.IsRided)
					{
						if(damageTar.ReduceCharactorHp(damage, this))
						{
							animalKilleEnemy = true;
						}else{
							if( damageTar.ReduceHealth(damage, null))
							{
								animalKilleEnemy = true;
							}
						}
					}else{
						if(damageTar.ReduceNoCharactorHp(damage, null))
						{
							animalKilleEnemy = true;
						}
					}
				}else
				{
					if (animal.IsRided)
					{
						if(damageTar.ReduceCharactorHp(damage, this))
						{
							animalKilleEnemy = true;
						}
					}
				}
			}else{
				damageTar.ReduceHealth(damage, null);
			}

			// Only the Enemy, ElectricNet and Missile types are counted; a kill of any other type
			// adds nothing.
			if (playerKillEnemy|| animalKilleEnemy)
			{
				if (damageTar.WounderType == WounderType.Enemy)
				{
					LevelManager.Instance.AddKillEnemy();
				}else if(damageTar.WounderType == WounderType.ElectricNet)
				{
					LevelManager.Instance.AddDestroyElectricNet();
				}else if(damageTar.WounderType == WounderType.Missile)
				{
					LevelManager.Instance.AddDestroyMissile();
				}
			}
            
        }

      
	}
}
