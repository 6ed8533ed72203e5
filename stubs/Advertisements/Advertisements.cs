// Stand-in for the video-ads SDK (namespace UnityEngine.Advertisements); the game's AdmobManager
// shows its ads and its banner through it. Ads are not rebuilt: an ad is always
// ready, and Show plays it and finishes at once (ShowResult.Finished through the options'
// callback). Advertisement.Shown records each ad and banner shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Stand-in API: the placement of every ad shown, oldest first.</summary>
        public static readonly List<string> Shown = new List<string>();

        public static bool IsReady(string placementId = null) { return true; }
        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Shown.Add(placementId ?? "");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }

        public static class Banner
        {
            public static void Show(string placementId) { Shown.Add(placementId); }
            public static void Hide() { }
        }
    }
}
