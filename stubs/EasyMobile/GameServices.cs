// Stand-in for EasyMobile's GameServices and SavedGame: Init signs a player in, reports and UI requests are logged.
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
        private static bool s_signedIn;

        static GameServices()
        {
            // The program's end (a restart, a test's end) ends the session.
            EngineLoop.reset += () => s_signedIn = false;
        }

        public static event Action UserLoginSucceeded;

        /// <summary>Never raised: the login does not fail here.</summary>
        public static event Action UserLoginFailed { add { } remove { } }

        /// <summary>True once Init has signed a player in.</summary>
        public static bool IsInitialized()
        {
            return s_signedIn;
        }

        /// <summary>Signs the device's player in to the game services.</summary>
        public static void Init()
        {
            s_signedIn = true;
            Debug.Log("GameServices: the player is signed in");
            UserLoginSucceeded?.Invoke();
        }

        public static void ReportAchievementProgress(string achievementName, double progress, Action<bool> callback = null)
        {
            Debug.Log("GameServices: achievement '" + achievementName + "' reported at " + progress + "%");
            callback?.Invoke(true);
        }

        public static void ReportScore(long score, string leaderboardName, Action<bool> callback = null)
        {
            Debug.Log("GameServices: score " + score + " reported on '" + leaderboardName + "'");
            callback?.Invoke(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("GameServices: achievements UI shown");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("GameServices: leaderboard UI shown");
        }
    }
}
