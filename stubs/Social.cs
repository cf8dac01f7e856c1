// Stand-in for the sign-in service: Unity's Social API and the Google Play Games plug-in
// (GooglePlayGames.PlayGamesPlatform). No account or server is reached: sign-in succeeds unless a
// test sets signInSucceeds to false, reported scores and achievements are kept on the platform, and
// the leaderboard and achievement screens are only logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class SignedOut : ILocalUser
        {
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback(false);
        }

        /// <summary>The platform in use; none until a plug-in activates itself.</summary>
        public static ISocialPlatform Active { get; set; }
        /// <summary>
        /// With no platform activated, the user given here is signed out and its sign-in calls back
        /// false; Unity instead falls back to its local platform, on which sign-in succeeds.
        /// </summary>
        public static ILocalUser localUser => Active != null ? Active.localUser : new SignedOut();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback); else callback(false);
        }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback); else callback(false);
        }
    }
}

namespace GooglePlayGames
{
    using UnityEngine;

    public class PlayGamesPlatform : ISocialPlatform
    {
        class User : ILocalUser
        {
            public PlayGamesPlatform platform;
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = platform.signInSucceeds;
                callback(authenticated);
            }
        }

        public static PlayGamesPlatform Instance { get; internal set; } = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance);

        public bool signInSucceeds = true;
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly User user;

        public PlayGamesPlatform() { user = new User { platform = this }; }

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) scores[board] = score;
            callback(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated) achievements[achievementID] = progress;
            callback(user.authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("Play Games leaderboard UI: " + leaderboardId);
        public void ShowAchievementsUI() => Debug.Log("Play Games achievements UI");
    }
}
