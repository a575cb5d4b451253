// Stand-in for the Unity engine's Social (UnityEngine): hands every call on to Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        // Before a platform is active nobody is signed in.
        public static ILocalUser localUser
        {
            get { return Active != null ? Active.localUser : new NoUser(); }
        }

        /// <summary>
        /// With no Active platform set this throws, whereas Unity's Social falls back to a default
        /// platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string id, double progress, Action<bool> callback) { Active.ReportProgress(id, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

        class NoUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return string.Empty; } }
            public string id { get { return string.Empty; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }
    }
}
