/*
 * Wraps a GameObject's particle system and its MovingObject so the effect can be played and
 * scrolled at the level's ground speed.
 */
using UnityEngine;

namespace NORDEREN{
	public class EffectObj{
		public ParticleSystem Particle;
		public MovingObject MovingObj;

		/// <summary>
		/// Both components are looked up once here. Play assumes that both exist.
		/// </summary>
		public EffectObj(GameObject GO){
			Particle = GO.GetComponent<ParticleSystem> ();
			MovingObj = GO.GetComponent<MovingObject> ();
		}

		public bool IsPlay(){
			return Particle.isPlaying;
		}

		public void SetRandomParticleNum(){
			// Integer Random.Range excludes its upper bound, so this gives 4 to 9.
			Particle.maxParticles = Random.Range (4, 10);
		}

		public void Play(){
			Particle.Play (true);
			MovingObj.enabled = true;
			MovingObj.SetSpeed (LevelManager.Instance.groundSpeed);
		}
	}
}
