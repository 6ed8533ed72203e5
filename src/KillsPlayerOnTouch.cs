namespace NORDEREN
{
	using MoreMountains.Tools;
	using UnityEngine;

	/// <summary>
	/// Kills the player character if it bumps into the object this is attached to (if this thing is an enemy for example.
	/// </summary>
	public class KillsPlayerOnTouch : MonoBehaviour
	{
		/// whether or not this object should be destroyed once it has killed the player 
		public bool DestroySelf;
        /// <summary>
        /// When set, an active Checker found under the colliding object keeps its rider from being
        /// thrown off.
        /// </summary>
        public bool FilterChecker;
        public Wounder characterWounder;

		/// <summary>
		/// Triggered when something collides with this object
		/// </summary>
		/// <param name="other">Other.</param>
		protected virtual void OnTriggerEnter2D(Collider2D other)
		{
			TriggerEnter (other.gameObject);
		}
        protected virtual void OnEnable()
        {
        }
        
        protected virtual void OnTriggerEnter(Collider other)
		{
			TriggerEnter (other.gameObject);
		}

		/// <summary>
		/// Determines if the object that collides with this one is the player.
		/// If it's the player, we kill it
		/// </summary>
		/// <param name="collidingObject">Colliding object.</param>
		protected virtual void TriggerEnter(GameObject collidingObject)
		{
			// if what we're colliding with isn't the player, we do nothing and exit
			if (collidingObject.tag != "Player") { return; }
            
            // Once this object's own Wounder has no HP left, it no longer harms the player.
            if (characterWounder != null && characterWounder.GetHP() <= 0) return;

            
            //获取玩家
            PlayableCharactor character = collidingObject.GetComponent<PlayableCharactor>();
            // A "Player"-tagged object without a PlayableCharactor is ignored.
            if (character == null)
            {
                return;
            }

            //免疫(无敌)
            if (character.isSkillingAction())
            {
                return;
            }
            //是否已经死亡
            if (character.isDead)
            {
                return;
            }

            //判断接触物
            RideableAnimal animal = null;
            if (character.IsRided)
            {
                //获得动物
                animal = collidingObject.GetComponent<RideableAnimal>();
            }
            else
            {
                //玩家骑着动物
                if (character.IsRiding)
                {
                    // A character that is riding takes no hit through its own collider here.
                    return;
                }
                if (animal != null)
                {
                    //判断有无动物防御
                    if (animal.GetIsDaddy())
                    {
                        if (DestroySelf && GetComponent<Wounder>() != null)
                        {
                            GetComponent<Wounder>().SecKill();
                        }
                        return;
                    }
                }
                else
                {
                    // This object is destroyed and counted before the GetIsDaddy check, so that
                    // happens even when the character survives the hit.
                    var charactorWounder = this.GetComponent<Wounder>();
                    if (DestroySelf && charactorWounder != null)
                    {
                        charactorWounder.SecKill();
                    }
                    if (charactorWounder != null)
                    {
                        if (charactorWounder.WounderType == WounderType.Enemy)
                        {
                            LevelManager.Instance.AddKillEnemy();
                        }
                        else if (charactorWounder.WounderType == WounderType.ElectricNet)
                        {
                            LevelManager.Instance.AddDestroyElectricNet();
                        }
                        else if (charactorWounder.WounderType == WounderType.Missile)
                        {
                            LevelManager.Instance.AddDestroyMissile();
                        }
                    }

                    if (character.GetIsDaddy())
                    {
                        return;
                    }
                    // Runs only on the path that goes on to kill the character, with a random
                    // delay from 0 to 0.25.
                    LevelManager.Instance.CreatePhoto(100, Random.Range(0f, 0.25f));
                    //玩家没有骑动物
                    LevelManager.Instance.KillCharacter(character);
                }
            }

            //判断接触物
            if (animal != null && !animal.GetIsDaddy())
            {
                // Reached only for a ridden animal without GetIsDaddy; the destroy and the tally
                // repeat the unmounted path.
                var charactorWounder = this.GetComponent<Wounder>();
                if (DestroySelf && charactorWounder != null)
                {
                    charactorWounder.SecKill();
                }
                if (charactorWounder != null)
                {
                    if (charactorWounder.WounderType == WounderType.Enemy)
                    {
                        LevelManager.Instance.AddKillEnemy();
                    }
                    else if (charactorWounder.WounderType == WounderType.ElectricNet)
                    {
                        LevelManager.Instance.AddDestroyElectricNet();
                    }
                    else if (charactorWounder.WounderType == WounderType.Missile)
                    {
                        LevelManager.Instance.AddDestroyMissile();
                    }
                }
                //判断有无墙
                if (animal.GetCheckerActive() && GetComponentInChildren<Prey>())
                {
                    // With the animal's checker active and a Prey under this object, the rider
                    // keeps the animal and nothing else happens.
                    if (DestroySelf && GetComponent<Wounder>() != null)
                    {
                        GetComponent<Wounder>().SecKill();
                    }
                    return;
                }
                
                // By default the rider is thrown off the animal.
                bool moveOut = true;

                //soldiers who wears a shied can be kicked off
                if (FilterChecker) {
                    Checker checkerObj = collidingObject.GetComponentInChildren<Checker>();

                    // activeSelf reads only the checker's own flag, not whether its parents are
                    // active.
                    if (checkerObj != null && checkerObj.gameObject.activeSelf) 
                        moveOut = false;
                }

                if (moveOut)
                    animal.OffRide ();

            }
                       
        }
    }
}
