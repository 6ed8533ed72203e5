/*
 * Connects to Game Center through Unity's Social API. Start turns on the achievement completion
 * banner and starts authentication, and HandleAuthenticated records the result and logs the
 * player's details. Achievement progress is sent only while the local user is authenticated. The
 * completion callbacks only log what they receive.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using MoreMountains.CorgiEngine;
using UnityEngine.UI;

namespace NORDEREN
{
	public class IOSManager: PersistentSingleton<IOSManager>
	{
		/// <summary>
		/// Set by HandleAuthenticated; it stays false until that callback runs.
		/// </summary>
		bool GameCenterState = false;
		private string userInfo;

		public string leaderboardId = "score";

		void Start()
		{
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

			// authenticate user:
			Social.localUser.Authenticate(HandleAuthenticated);
		}

		void HandleAuthenticated(bool success)
		{
			this.GameCenterState = success;

			Debug.Log("*** HandleAuthenticated: success = " + success);

			if (success) {
				// Built only on success; on failure userInfo keeps its previous value, which is
				// null on the first run.
				userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id +
						"\nIsUnderage: " + Social.localUser.underage;
				UnityEngine.Debug.Log (userInfo);
			} else {
				UnityEngine.Debug.Log ("GameCenter初始化失败");
			}
		}

		void ProcessLoadedAchievements (IAchievement[] achievements) {
			// An empty array logs an error and nothing else; otherwise each achievement is printed
			// as id, last report date and percent complete.
			if (achievements.Length == 0)
				Debug.Log ("Error: no achievements found");
			else {
				Debug.Log ("Got " + achievements.Length + " achievements");

				for(int i = 0;i<achievements.Length;i++){
					print(achievements[i].id+","+achievements[i].lastReportedDate+","+achievements[i].percentCompleted);
                }
			}
		}

		public void ReportProgress(string id,double progress){
			// Checks the Social API's own flag rather than GameCenterState; when the user is not
			// authenticated the report is dropped with no log or callback.
			if(UnityEngine.Social.localUser.authenticated){
				UnityEngine.Social.ReportProgress (id, progress, HandleProgressReported);
			}
		}

		public void ReportScore(int score){
		}

		public void ShowLeaderboard(){
		}

		/// <summary>
		/// Only logs the outcome; the result is not stored anywhere.
		/// </summary>
		public void HandleScoreReported(bool success){
			Debug.Log("*** HandleScoreReported: success = " + success);
		}

		void HandleProgressReported(bool success) {
			Debug.Log ("*** HandleProgressReported: success = " + success);
		}

		void HandleFriendsLoaded(bool success) {
			Debug.Log ("*** HandleFriendsLoaded: success = " + success);

			// now, you can use Social.localUser.friends until new friends are loaded:
			foreach ( IUserProfile friend in Social.localUser.friends ) {
				Debug.Log("* friend = " + friend);
			}
		}

		void HandleAchievementsLoaded (IAchievement[] achievements) {
			Debug.Log ("* HandleAchievementsLoaded");
			foreach (IAchievement achievement in achievements)
				Debug.Log ("* achievement = " + achievement);
		}

		void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions) {
			Debug.Log ("*** HandleAchievementDescriptionsLoaded");
			foreach (IAchievementDescription achievementDescription in achievementDescriptions)
				Debug.Log ("* achievementDescription = " + achievementDescription);
		}
	}
}
