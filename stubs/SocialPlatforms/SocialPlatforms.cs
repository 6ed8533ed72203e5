// Stand-in for the platform social API (UnityEngine.Social, UnityEngine.SocialPlatforms and
// UnityEngine.SocialPlatforms.GameCenter) as IOSManager uses it. Sign-in is not rebuilt:
// Authenticate signs in at once as a local stand-in user; ReportProgress succeeds.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription { }

    public class StandInLocalUser : ILocalUser
    {
        public string userName { get { return "Stand-in Player"; } }
        public string id { get { return "standin-player-1"; } }
        public bool authenticated { get; private set; }
        public bool underage { get { return false; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        public override string ToString() { return userName + " (" + id + ")"; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        /// <summary>
        /// This does nothing in this stub, whereas on iOS Unity's GameCenterPlatform uses the value
        /// to turn the banner shown for a completed achievement on or off.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly StandInLocalUser user = new StandInLocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(true);
        }
    }
}
