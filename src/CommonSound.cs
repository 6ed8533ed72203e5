/*
 * Holds audio clips for common feedback sounds and plays them through SoundManager. Every Play
 * method does nothing when its clip is unassigned and passes its offset on unchanged. The UI and
 * reward-bomb sounds always play at Vector3.zero, while the error, gold and treasure sounds take a
 * location.
 */
using UnityEngine;

namespace NORDEREN
{
    /// <summary>
    /// 通用音效
    /// </summary>
    public class CommonSound : PersistentSingleton<CommonSound>
    {
        /// <summary>
        /// Each clip may be left null; the matching Play method checks for that, so callers need no
        /// check of their own.
        /// </summary>
        public AudioClip errorSound;
        public AudioClip addGoldSound;
        public AudioClip addTreasureSound;
        public AudioClip ui_clickSound;
        public AudioClip ui_backSound;
        public AudioClip ui_rewardSound;
        public AudioClip ui_reciprocalSound;
        public AudioClip ui_scoreSound;
        public AudioClip reward_bomb;

        public void PlayRewardBombSound(float offset = 0)
        {
            if (reward_bomb != null)
            {
                SoundManager.Instance.PlaySound(reward_bomb, Vector3.zero, offset);
            }
        }

        public void PlayUIClickSound(float offset = 0)
        {
            if (ui_clickSound != null)
            {
                SoundManager.Instance.PlaySound(ui_clickSound, Vector3.zero, offset);
            }
        }
        public void PlayUIBackSound(float offset = 0)
        {
            if (ui_backSound != null)
            {
                SoundManager.Instance.PlaySound(ui_backSound, Vector3.zero, offset);
            }
        }
        public void PlayUIRewardSound(float offset = 0)
        {
            if (ui_rewardSound != null)
            {
                SoundManager.Instance.PlaySound(ui_rewardSound, Vector3.zero, offset);
            }
        }
        public void PlayUIReciprocalSound(float offset = 0)
        {
            if (ui_reciprocalSound != null)
            {
                SoundManager.Instance.PlaySound(ui_reciprocalSound, Vector3.zero, offset);
            }
        }

        public void PlayUIScoreSound(float offset = 0)
        {
            if (ui_scoreSound != null)
            {
                SoundManager.Instance.PlaySound(ui_scoreSound, Vector3.zero, offset);
            }
        }

        /// <summary>
        /// default(Vector3) is the origin, so calling with no location plays the error sound at the
        /// same point as the UI sounds.
        /// </summary>
        public void PlayErrorSound(Vector3 location = default(Vector3), float offset = 0)
        {
            if (errorSound != null)
            {
                SoundManager.Instance.PlaySound(errorSound, location, offset);
            }
        }
        /// <summary>
        /// Unlike the error sound, the gold and treasure sounds require a location from the caller.
        /// </summary>
        public void PlayAddGoldSound(Vector3 location, float offset = 0)
        {
            if (addGoldSound != null)
            {
                SoundManager.Instance.PlaySound(addGoldSound, location, offset);
            }
        }
        public void PlayAddTreasureSound(Vector3 location, float offset = 0)
        {
            if (addTreasureSound != null)
            {
                SoundManager.Instance.PlaySound(addTreasureSound, location, offset);
            }
        }
    }
}
