/*
 * Moves an object through three phases: entering at InSpeed for InTime, holding still for
 * StayTime, then leaving at OutSpeed with no end. It plays its sound once at start. It shakes the
 * main camera every frame while entering or holding, if that camera has a CameraShake. When
 * leaving, it turns off its Damager and BoxCollider2D so it can no longer hurt anything.
 */
using UnityEngine;

namespace NORDEREN{
	public class Ship : MonoBehaviour {
	
		[Header("IN")]
		public float InTime;
		float _CurrentInTime;
		public Vector3 InSpeed;
		[Header("STAY")]
		public float StayTime;
		float _CurrentStayTime;
		[Header("Out")]
		public float OutTime;
		public Vector3 OutSpeed;

		/// <summary>
		/// 0 is entering, 1 is holding and 2 is leaving. Nothing returns it to an earlier phase.
		/// </summary>
		int _state = 0;

		public AudioClip sound;

		void Start () {
			_CurrentInTime = 0;
			_CurrentStayTime = 0;
			PersistentSingleton<SoundManager>.Instance.PlaySound (sound, transform.position, 0.2f);
		}

		void Update () {
			if (_state == 0) {
				transform.Translate (InSpeed * Time.deltaTime);
				// The time is checked before it is added, so the switch happens one frame after
				// InTime is exceeded.
				if (_CurrentInTime > InTime) {
					_state = 1;
					_CurrentStayTime = 0;
				}
				_CurrentInTime += Time.deltaTime;

				if(Camera.main.GetComponent<CameraShake> ()){
					Camera.main.GetComponent<CameraShake> ().DoShake ();
				}
			} else if (_state == 1) {
				if (_CurrentStayTime > StayTime){
					_state = 2;
				}
				_CurrentStayTime += Time.deltaTime;

				if(Camera.main.GetComponent<CameraShake> ()){
					Camera.main.GetComponent<CameraShake> ().DoShake ();
				}
			}else if (_state == 2) {
				transform.Translate (OutSpeed * Time.deltaTime);

				// The enabled check makes this run only once. A BoxCollider2D is assumed to exist
				// alongside the Damager.
				if (GetComponent<Damager> () && GetComponent<Damager> ().enabled) {
					GetComponent<Damager> ().enabled = false;
					GetComponent<BoxCollider2D> ().enabled = false;
				}
			}
		}
	}
}
