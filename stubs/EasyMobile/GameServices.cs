// Stand-in for EasyMobile's GameServices and SavedGame: no game services account is on this device, so the login fails and reports are only logged.
using System;
using UnityEngine;

namespace EasyMobile
{
    /// <summary>A saved game of the platform's game services (only named by the game's conflict resolver).</summary>
    public class SavedGame
    {
    }

    public static class GameServices
    {
        public static event Action UserLoginSucceeded;
        public static event Action UserLoginFailed;

        /// <summary>True once a user is logged in to the game services, which never happens here.</summary>
        public static bool IsInitialized()
        {
            return false;
        }

        public static void Init()
        {
            Debug.Log("GameServices: no game services account on this device, the login failed");
            UserLoginFailed?.Invoke();
        }

        public static void ReportAchievementProgress(string achievementName, double progress, Action<bool> callback = null)
        {
            Debug.Log("GameServices: achievement '" + achievementName + "' at " + progress + "% not reported, no user is logged in");
            callback?.Invoke(false);
        }

        public static void ReportScore(long score, string leaderboardName, Action<bool> callback = null)
        {
            Debug.Log("GameServices: score " + score + " on '" + leaderboardName + "' not reported, no user is logged in");
            callback?.Invoke(false);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("GameServices: achievements UI asked for, no user is logged in");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("GameServices: leaderboard UI asked for, no user is logged in");
        }
    }
}
