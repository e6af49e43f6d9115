/*
 * Lists the platform-specific pieces the Play Games client needs: building a platform
 * configuration, creating a token client, loading player stats, and setting popup gravity through
 * a native API client pointer.
 */
using System;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
        void SetGravityForPopups(IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
    }

    /// <summary>
    /// Progress is reported for an id, and completion arrives as a bool in the callback.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
