/*
 * Extends KillsPlayerOnTouch so that a qualifying player hit by the paw is held at the paw's x
 * position for 0.25 seconds while the chain retracts. TriggerEnter filters the player and runs the
 * base touch handling. For a player not on an animal, it then calls CreatePhoto, disables
 * BodyMotion and starts the hold. Update pins the player's x to the paw animator each frame and
 * restores BodyMotion when the timer runs out.
 */
using UnityEngine;
namespace NORDEREN
{
    public class KillsPlayerByPaw : KillsPlayerOnTouch
    {
        private PlayableCharactor pawPlayer;
        public Chain chain;

        private float pawTime = 0f;

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEnter(other.gameObject);
        }

        protected void Update()
        {
            if (pawPlayer != null)
            {
                pawPlayer.transform.position = new Vector3(chain.pawAnimator.transform.position.x, pawPlayer.transform.position.y, pawPlayer.transform.position.z);
                pawTime -= Time.deltaTime;
                if (pawTime <= 0)
                {
                    pawTime = 0;
                    pawPlayer.BodyMotion.enabled = true;
                    pawPlayer = null;
                }
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            TriggerEnter(other.gameObject);
        }
        protected override void TriggerEnter(GameObject collidingObject)
        {
            if (collidingObject.tag != "Player")
            {
                return;
            }
            PlayableCharactor player = collidingObject.GetComponent<PlayableCharactor>();
            RideableAnimal animal = collidingObject.GetComponent<RideableAnimal>();
            if (player == null)
            {
                return;
            }
            if (player.GetIsDaddy())
            {
                return;
            }
            if (player.isSkillingAction())
            {
                return;
            }
            if (player.isDead)
            {
                return;
            }

            // The base handling runs even for a player on an animal; only the photo and the hold
            // are skipped then.
            base.TriggerEnter(collidingObject);
            if(animal != null)
            {
                return;
            }
            LevelManager.Instance.CreatePhoto(0, 0f);

            pawPlayer = player;
            pawPlayer.BodyMotion.enabled = false;
            pawTime = 0.25f;
            // Starts retraction whatever phase the chain is in.
            chain.FlyBack();
        }
    }
}
