// Stand-in for PlayFab's PlayFabClientAPI: the client calls, answered by the in-memory PlayFabServer on the next frame.
using System;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab
{
    /// <summary>
    /// Each call is sent to PlayFabServer and its answer comes back on the engine's main loop, on the
    /// next frame, as the real client's callbacks do: the result callback on success, the error callback
    /// with the server's PlayFabErrorCode otherwise. A login or a registration logs the client in.
    /// </summary>
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabServer.isLoggedIn;
        }

        /// <summary>
        /// The request's TitleId is never read in this stub; PlayFab's client fills it in from
        /// PlayFabSettings and throws when neither gives one.
        /// </summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/RegisterPlayFabUser", () => PlayFabServer.register(request), resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/LoginWithEmailAddress", () => PlayFabServer.loginWithEmail(request), resultCallback, errorCallback);
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/LoginWithCustomID", () => PlayFabServer.loginWithDevice("CustomId", request.CustomId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/LoginWithAndroidDeviceID", () => PlayFabServer.loginWithDevice("AndroidDeviceId", request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/LoginWithIOSDeviceID", () => PlayFabServer.loginWithDevice("DeviceId", request.DeviceId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback);
        }

        /// <summary>
        /// Without a login, this stub answers NotAuthenticated through errorCallback a frame later,
        /// and so do UpdatePlayerStatistics and ValidateGooglePlayPurchase; PlayFab's client
        /// instead throws a PlayFabException at the call itself.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/UpdateUserData", () => PlayFabServer.updateUserData(request), resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/UpdatePlayerStatistics", () => PlayFabServer.updateStatistics(request), resultCallback, errorCallback);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/SendAccountRecoveryEmail", () => PlayFabServer.sendRecoveryEmail(request), resultCallback, errorCallback);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            CallbackQueue.send("/Client/ValidateGooglePlayPurchase", () => PlayFabServer.validateGooglePlayPurchase(request), resultCallback, errorCallback);
        }
    }
}
