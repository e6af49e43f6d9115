// Stand-in for PlayFab.ClientModels: the requests and results of the client calls the game makes.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    /// <summary>What a login or registration also returns about the player.</summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
        public bool GetUserData;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public Dictionary<string, UserDataRecord> UserData;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
    }

    /// <summary>
    /// PlayFab's UserDataRecord also gives LastUpdated and Permission for each key; this stub keeps
    /// only Value.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
    }

    public class RegisterPlayFabUserRequest
    {
        public string DisplayName;
        public string Email;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string Password;
        public string TitleId;
        public string Username;
    }

    /// <summary>
    /// PlayFab's RegisterPlayFabUserResult also carries a SessionTicket; this stub's has only the
    /// id and the username.
    /// </summary>
    public class RegisterPlayFabUserResult
    {
        public string PlayFabId;
        public string Username;
    }

    public class LoginWithEmailAddressRequest
    {
        public string Email;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string Password;
        public string TitleId;
    }

    public class LoginWithCustomIDRequest
    {
        public bool? CreateAccount;
        public string CustomId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string TitleId;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDevice;
        public string AndroidDeviceId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string OS;
        public string TitleId;
    }

    public class LoginWithIOSDeviceIDRequest
    {
        public bool? CreateAccount;
        public string DeviceId;
        public string DeviceModel;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string OS;
        public string TitleId;
    }

    /// <summary>
    /// This stub's LoginResult carries no SessionTicket or EntityToken, which PlayFab's LoginResult
    /// returns with every successful login.
    /// </summary>
    public class LoginResult
    {
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
        public bool NewlyCreated;
        public string PlayFabId;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult
    {
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
        public uint? Version;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class SendAccountRecoveryEmailRequest
    {
        public string Email;
        public string TitleId;
    }

    public class SendAccountRecoveryEmailResult
    {
    }

    public class ValidateGooglePlayPurchaseRequest
    {
        public string CurrencyCode;
        public uint? PurchasePrice;
        public string ReceiptJson;
        public string Signature;
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }
}
