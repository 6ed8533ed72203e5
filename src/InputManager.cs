/*
 * Polls seven named input buttons every frame and forwards each press, release and hold to the
 * level's characters. HandleKeyboard turns each button's state into up to three handler calls per
 * frame. Most handlers read LevelManager.Instance and call the matching Start, End or Ongoing
 * method on every current playable character, then on the current animal character. In every
 * handler, a null playable list stops the call before the animal character is reached. Presses of
 * the main action are also throttled to one accepted press per 0.1 seconds of game time.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace NORDEREN
{
	/// <summary>
	/// Add this class as a component of an empty GameObject in your scene, it'll be responsible for sending the inputs to the character.
	/// </summary>
	public class InputManager : Singleton<InputManager>
	{
		/// <summary>
		/// Game time of the last accepted main action press; because it starts at 0, a press in the
		/// first 0.1 s of play is ignored.
		/// </summary>
		private float lastMainActionBtnDownTime = 0;
		/// <summary>
		/// Runs once per frame, so the held handlers fire once per frame rather than at a fixed
		/// rate per second.
		/// </summary>
		protected virtual void Update()
		{
			HandleKeyboard();
		}

		protected virtual void HandleKeyboard()
		{
			// For each button the checks run as down, up, then held. On the frame a button is
			// first pressed both GetButtonDown and GetButton are true, so the Down handler runs
			// and then the Pressed handler in the same frame; on the release frame only the Up
			// handler runs.
			if (Input.GetButtonDown("Pause"))
			{
				PauseButtonDown();
			}

			if (Input.GetButtonUp("Pause"))
			{
				PauseButtonUp();
			}

			if (Input.GetButton("Pause"))
			{
				PauseButtonPressed();
			}

			// Buttons are checked independently, so several can fire in one frame, always in the
			// order pause, main action, skill action, left, right, up, down.
			if (Input.GetButtonDown("MainAction"))
			{
				MainActionButtonDown();
			}

			if (Input.GetButtonUp("MainAction"))
			{
				MainActionButtonUp();
			}

			if (Input.GetButton("MainAction"))
			{
				MainActionButtonPressed();
			}

			if (Input.GetButtonDown("SkillAction"))
			{
				SkillActionButtonDown();
			}

			if (Input.GetButtonUp("SkillAction"))
			{
				SkillActionButtonUp();
			}

			if (Input.GetButton("SkillAction"))
			{
				SkillActionButtonPressed();
			}

			if (Input.GetButtonDown("Left"))
			{
				LeftButtonDown();
			}

			if (Input.GetButtonUp("Left"))
			{
				LeftButtonUp();
			}

			if (Input.GetButton("Left"))
			{
				LeftButtonPressed();
			}

			if (Input.GetButtonDown("Right"))
			{
				RightButtonDown();
			}

			if (Input.GetButtonUp("Right"))
			{
				RightButtonUp();
			}

			if (Input.GetButton("Right"))
			{
				RightButtonPressed();
			}

			if (Input.GetButtonDown("Up"))
			{
				UpButtonDown();
			}

			if (Input.GetButtonUp("Up"))
			{
				UpButtonUp();
			}

			if (Input.GetButton("Up"))
			{
				UpButtonPressed();
			}

			if (Input.GetButtonDown("Down"))
			{
				DownButtonDown();
			}

			if (Input.GetButtonUp("Down"))
			{
				DownButtonUp();
			}

			if (Input.GetButton("Down"))
			{
				DownButtonPressed();
			}
		}

		/// <summary>
		/// The pause handlers do nothing in this class; since they are virtual, a subclass can
		/// override them.
		/// </summary>
		public virtual void PauseButtonDown()
		{
			
		}
		public virtual void PauseButtonUp()
		{

		}
		public virtual void PauseButtonPressed()
		{
			
		}
		public virtual void MainActionButtonDown()
		{
			// A press less than 0.1 s after the last accepted one is ignored and does not move the
			// timestamp. Example: with a press accepted at 5.00 s, a press at 5.05 s gives 0.05 <
			// 0.1 and is dropped, while a press at 5.12 s gives 0.12 and is accepted, setting the
			// timestamp to 5.12.
			if ((Time.time - lastMainActionBtnDownTime) < 0.1f)
			{
				return;
			}
			// The timestamp is stored before the character checks, so an accepted press counts
			// toward the throttle even when no characters are there to receive it.
			lastMainActionBtnDownTime = Time.time;
            // A null list returns at once, so the animal character gets nothing either; an empty
            // list instead skips the loop and still reaches the animal.
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            // All playable characters receive the call first, then the animal character if one is
            // set.
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].MainActionStart();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.MainActionStart();
            }
		}

		/// <summary>
		/// Release is not throttled, so a press dropped by the throttle is still followed by
		/// MainActionEnd on release.
		/// </summary>
		public virtual void MainActionButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].MainActionEnd();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.MainActionEnd();
            }
		}

		/// <summary>
		/// Called every frame while the button is held, including the press frame right after
		/// MainActionButtonDown, so characters see MainActionStart before their first
		/// MainActionOngoing.
		/// </summary>
		public virtual void MainActionButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            // Count is read again on each iteration through LevelManager.Instance, so if a
            // character call changes the list the loop follows the new count.
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].MainActionOngoing();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.MainActionOngoing();
            }
		}

		public virtual void SkillActionButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
		}

		/// <summary>
		/// Runs on the release frame only, sending SkillActionEnd to every playable character and
		/// then the animal.
		/// </summary>
		public virtual void SkillActionButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].SkillActionEnd();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.SkillActionEnd();
            }
		}

		/// <summary>
		/// Runs every frame the skill button is held.
		/// </summary>
		public virtual void SkillActionButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].SkillActionOngoing();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.SkillActionOngoing();
            }
		}

		/// <summary>
		/// Runs once on the press frame; LeftOngoing follows in the same frame from
		/// LeftButtonPressed.
		/// </summary>
		public virtual void LeftButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].LeftStart();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.LeftStart();
            }
		}

		/// <summary>
		/// Left and right are separate buttons, so holding both sends LeftOngoing and RightOngoing
		/// in the same frame, left first.
		/// </summary>
		public virtual void LeftButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].LeftEnd();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.LeftEnd();
            }
		}

		/// <summary>
		/// Sends LeftOngoing to each character every frame the button stays down.
		/// </summary>
		public virtual void LeftButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].LeftOngoing();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.LeftOngoing();
            }
		}

		/// <summary>
		/// Mirrors the left press, sending RightStart instead.
		/// </summary>
		public virtual void RightButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].RightStart();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.RightStart();
            }
		}

		/// <summary>
		/// Runs on the release frame only; no RightOngoing is sent in that frame.
		/// </summary>
		public virtual void RightButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].RightEnd();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.RightEnd();
            }
		}

		/// <summary>
		/// Runs every frame the right button is held.
		/// </summary>
		public virtual void RightButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].RightOngoing();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.RightOngoing();
            }
		}

		/// <summary>
		/// HandleKeyboard checks Up before Down, so when both are pressed in one frame UpStart
		/// reaches the characters before DownStart.
		/// </summary>
		public virtual void DownButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].DownStart();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.DownStart();
            }
		}

		/// <summary>
		/// Sends DownEnd on the frame the button is released.
		/// </summary>
		public virtual void DownButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].DownEnd();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.DownEnd();
            }
		}

		/// <summary>
		/// Runs every frame the down button is held.
		/// </summary>
		public virtual void DownButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].DownOngoing();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.DownOngoing();
            }
		}

		/// <summary>
		/// Runs once when up is first pressed, before UpOngoing in the same frame.
		/// </summary>
		public virtual void UpButtonDown()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].UpStart();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.UpStart();
            }
		}

		/// <summary>
		/// Sends UpEnd on the release frame.
		/// </summary>
		public virtual void UpButtonUp()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].UpEnd();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.UpEnd();
            }
		}

		/// <summary>
		/// Runs every frame the up button is held; it is the last hold handler HandleKeyboard calls
		/// for up.
		/// </summary>
		public virtual void UpButtonPressed()
		{
            if (LevelManager.Instance.CurrentPlayableCharacters == null)
            {
                return;
            }
            for (int i = 0; i < LevelManager.Instance.CurrentPlayableCharacters.Count; i++)
            {
                LevelManager.Instance.CurrentPlayableCharacters[i].UpOngoing();
            }
            if (LevelManager.Instance.CurrentAnimalCharacter != null)
            {
                LevelManager.Instance.CurrentAnimalCharacter.UpOngoing();
            }
		}
	}
}
