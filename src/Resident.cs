/*
 * Makes a character wander left and right inside a ResidentArea. It alternates between a THINKING
 * phase, which plays idle, and a MOVING phase, which plays walk, each ending when its timer passes
 * its duration. Start picks the facing and randomizes the two durations once. Update advances the
 * current phase and turns the character back when it reaches an edge of the area.
 */
using UnityEngine;

namespace NORDEREN{
	public class Resident : MonoBehaviour {
		public float moveSpeed = 1f;
		public float moveTime = 1f;
		/// <summary>
		/// The x to y range of extra seconds that Start adds to moveTime once.
		/// </summary>
		public Vector2 randomMoveTime = new Vector2 (0.00f, 0.1f);
		public float thinkTime = 2f;
		public Vector2 randomThinkTime = new Vector2 (0.00f, 0.25f);
		public ResidentArea Area;
		int dir = 1;
		ResidentState _state = ResidentState.THINKING;
		float _currentThinkTime = 0;
		float _currentMoveTime = 0;
		public string findAreaName = string.Empty;
		AnimationInterface anim;
		Vector3 initAnimScale;
		/// <summary>
		/// The base Y rotation of the skeleton, captured in Start. Facing left adds 180 degrees to
		/// it.
		/// </summary>
		float _currentRY;
		public bool isRandomDir;
		public int defaultDir = 1;
		public Camera lookAtCamera;

		void Start () {
			anim = GetComponent<AnimationInterface> ();
			anim.PlayWalk ();
			initAnimScale = anim.skeletonAnimation.transform.localScale;
			ChangeState (ResidentState.THINKING);
			_currentRY = anim.skeletonAnimation.transform.localRotation.eulerAngles.y;

			if (isRandomDir) {
				RandomDir ();
			} else {
				SetDir (defaultDir);
			}

			// For example, thinkTime 2 with the range 0 to 0.25 gives a fixed duration of 2 to
			// 2.25 seconds for this resident.
			thinkTime += Random.Range (randomThinkTime.x, randomThinkTime.y);
			moveTime += Random.Range (randomMoveTime.x, randomMoveTime.y);
		}

		public void RandomDir(){
			int r = Random.Range (0, 2);
			// Random.Range(0, 2) returns 0 or 1, so 0 means face right and 1 means face left.
			int d = r <= 0 ? 1 : -1;
			SetDir (d);
		}

		public void SetDir(int d){
			dir = d;
			if (dir < 0) {
				anim.skeletonAnimation.transform.localRotation = Quaternion.Euler(new Vector3 (0, _currentRY + 180, 0));
			} else if(dir > 0) {
				anim.skeletonAnimation.transform.localRotation = Quaternion.Euler(new Vector3 (0, _currentRY, 0));
			}
		}

		void Update () {
			// With no area assigned, the resident stays in the idle state that Start set.
			if (Area == null) {
				return;
			}
			if (_state == ResidentState.MOVING) {
				_currentMoveTime += Time.deltaTime;
				if (_currentMoveTime >= moveTime) {
					// The rest of this block still runs, so the resident moves one more step in
					// the frame it switches to thinking.
					ChangeState (ResidentState.THINKING);
				}

				var offX = dir * moveSpeed * Time.deltaTime;

				// ground check
				if (transform.position.x > Area.getRight() - offX) {
					// Edge checks only flip dir. The step below uses offX, which was computed from
					// the old direction.
					dir = -1;
				}
				if (transform.position.x < Area.getLeft() - offX) {
					dir = 1;
				}
				
				if (dir < 0) {
					anim.skeletonAnimation.transform.localRotation = Quaternion.Euler(new Vector3 (0, _currentRY + 180, 0));
				} else if(dir > 0) {
					anim.skeletonAnimation.transform.localRotation = Quaternion.Euler(new Vector3 (0, _currentRY, 0));
				}

				transform.Translate (new Vector3 (offX, 0, 0));
			} else {
				_currentThinkTime += Time.deltaTime;
				if (_currentThinkTime >= thinkTime) {
					ChangeState (ResidentState.MOVING);
				}
			}
		}

		/// <summary>
		/// Entering a phase resets only that phase's timer and switches the animation to match.
		/// </summary>
		void ChangeState(ResidentState state){
			_state = state;
			if (_state == ResidentState.MOVING) {
				_currentMoveTime = 0;
				anim.PlayWalk ();
			} else if (_state == ResidentState.THINKING) {
				_currentThinkTime = 0;
				anim.PlayIdle ();
			}
		}
	}
}
