// Stand-in for the game's PlayFab title on PlayFab's servers: accounts, user data and statistics in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;
using PlayFab.Internal;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The server side of PlayFabClientAPI, with PlayFab's documented rules: a registration needs an
    /// email, a username (3 to 20 characters) and a password (6 to 100 characters), and no email,
    /// username or display name is taken twice. The accounts live for the process, so a second login
    /// (a "fresh device") finds what an earlier one saved. Not part of PlayFab's client API.
    /// </summary>
    public static class PlayFabServer
    {
        private class Account
        {
            public string playFabId;
            public string email;
            public string username;
            public string displayName;
            public string password;
            public readonly Dictionary<string, string> data = new Dictionary<string, string>();
            public readonly Dictionary<string, int> statistics = new Dictionary<string, int>();
        }

        private static readonly Regex s_email = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        private static readonly List<Account> s_accounts = new List<Account>();
        /// <summary>The accounts by device login: by the kind of id (CustomId, AndroidDeviceId, the iOS DeviceId), then by the id.</summary>
        private static readonly Dictionary<string, Dictionary<string, Account>> s_deviceIds = new Dictionary<string, Dictionary<string, Account>>();
        private static Account s_session;
        private static long s_nextId = 1;

        static PlayFabServer()
        {
            // The program's end (the engine reset) ends the client's session and drops its answers in flight.
            EngineLoop.reset += () =>
            {
                s_session = null;
                CallbackQueue.clear();
            };
        }

        /// <summary>Forgets every account, logs the client out and drops the answers not yet delivered (for tests).</summary>
        public static void Reset()
        {
            s_accounts.Clear();
            s_deviceIds.Clear();
            s_session = null;
            CallbackQueue.clear();
        }

        internal static bool isLoggedIn
        {
            get { return s_session != null; }
        }

        internal static RegisterPlayFabUserResult register(RegisterPlayFabUserRequest request)
        {
            if (string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Password))
            {
                throw new RefusedException(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Email, Username and Password are required");
            }
            if (!s_email.IsMatch(request.Email))
            {
                throw new RefusedException(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address");
            }
            if (request.Username.Length < 3 || request.Username.Length > 20)
            {
                throw new RefusedException(PlayFabErrorCode.InvalidUsername, "The username must be 3 to 20 characters long");
            }
            if (request.Password.Length < 6 || request.Password.Length > 100)
            {
                throw new RefusedException(PlayFabErrorCode.InvalidPassword, "The password must be 6 to 100 characters long");
            }
            if (find(a => a.email, request.Email) != null)
            {
                throw new RefusedException(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            }
            if (find(a => a.username, request.Username) != null)
            {
                throw new RefusedException(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            }
            if (!string.IsNullOrEmpty(request.DisplayName) && find(a => a.displayName, request.DisplayName) != null)
            {
                throw new RefusedException(PlayFabErrorCode.NameNotAvailable, "Name not available");
            }

            Account account = create();
            account.email = request.Email;
            account.username = request.Username;
            account.displayName = request.DisplayName;
            account.password = request.Password;
            s_session = account;
            return new RegisterPlayFabUserResult { PlayFabId = account.playFabId, Username = account.username };
        }

        internal static LoginResult loginWithEmail(LoginWithEmailAddressRequest request)
        {
            if (string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Password))
            {
                throw new RefusedException(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Email and Password are required");
            }
            Account account = find(a => a.email, request.Email);
            if (account == null)
            {
                throw new RefusedException(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            if (account.password != request.Password)
            {
                throw new RefusedException(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password");
            }
            return login(account, false, request.InfoRequestParameters);
        }

        /// <summary>A login with a custom id or a device id (idName says which): each id is its own account.</summary>
        internal static LoginResult loginWithDevice(string idName, string id, bool? createAccount, GetPlayerCombinedInfoRequestParams info)
        {
            if (!s_deviceIds.TryGetValue(idName, out Dictionary<string, Account> ids))
            {
                s_deviceIds[idName] = ids = new Dictionary<string, Account>();
            }
            if (string.IsNullOrEmpty(id))
            {
                throw new RefusedException(PlayFabErrorCode.InvalidParams, "Invalid input parameters: " + idName + " is required");
            }
            if (ids.TryGetValue(id, out Account account))
            {
                return login(account, false, info);
            }
            if (createAccount != true)
            {
                throw new RefusedException(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            account = create();
            ids[id] = account;
            return login(account, true, info);
        }

        internal static UpdateUserDataResult updateUserData(UpdateUserDataRequest request)
        {
            Account account = loggedIn();
            // The request's Permission is not kept in this stub; PlayFab stores it with each key,
            // and a Public key can be read by other players.
            if (request.Data != null)
            {
                foreach (KeyValuePair<string, string> pair in request.Data)
                {
                    // As PlayFab documents, a key sent with a null value is removed.
                    if (pair.Value == null) account.data.Remove(pair.Key);
                    else account.data[pair.Key] = pair.Value;
                }
            }
            return new UpdateUserDataResult();
        }

        internal static UpdatePlayerStatisticsResult updateStatistics(UpdatePlayerStatisticsRequest request)
        {
            Account account = loggedIn();
            if (request.Statistics == null || request.Statistics.Count == 0)
            {
                throw new RefusedException(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Statistics is required");
            }
            foreach (StatisticUpdate update in request.Statistics)
            {
                // Each value sent replaces the stored one, and Version is ignored; PlayFab's
                // statistics can instead keep the minimum, the maximum or the sum, as their
                // aggregation setting says.
                account.statistics[update.StatisticName] = update.Value;
            }
            return new UpdatePlayerStatisticsResult();
        }

        internal static SendAccountRecoveryEmailResult sendRecoveryEmail(SendAccountRecoveryEmailRequest request)
        {
            if (string.IsNullOrEmpty(request.Email))
            {
                throw new RefusedException(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Email is required");
            }
            if (find(a => a.email, request.Email) == null)
            {
                throw new RefusedException(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            // A log line is all this stub does here; PlayFab sends the address a password-reset
            // mail.
            Debug.Log("PlayFab: an account recovery mail was sent to " + request.Email);
            return new SendAccountRecoveryEmailResult();
        }

        /// <summary>This server holds no Google Play key, so it can check no receipt.</summary>
        internal static ValidateGooglePlayPurchaseResult validateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request)
        {
            loggedIn();
            throw new RefusedException(PlayFabErrorCode.InvalidReceipt, "The receipt could not be validated");
        }

        private static Account create()
        {
            Account account = new Account { playFabId = (s_nextId++).ToString("X16") };
            s_accounts.Add(account);
            return account;
        }

        private static Account find(Func<Account, string> field, string value)
        {
            return s_accounts.FirstOrDefault(a => string.Equals(field(a), value, StringComparison.OrdinalIgnoreCase));
        }

        private static Account loggedIn()
        {
            if (s_session == null)
            {
                throw new RefusedException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            return s_session;
        }

        private static LoginResult login(Account account, bool newlyCreated, GetPlayerCombinedInfoRequestParams info)
        {
            s_session = account;
            LoginResult result = new LoginResult { PlayFabId = account.playFabId, NewlyCreated = newlyCreated };
            if (info != null)
            {
                result.InfoResultPayload = new GetPlayerCombinedInfoResultPayload();
                if (info.GetUserAccountInfo)
                {
                    result.InfoResultPayload.AccountInfo = new UserAccountInfo { PlayFabId = account.playFabId, Username = account.username };
                }
                if (info.GetUserData)
                {
                    result.InfoResultPayload.UserData = account.data.ToDictionary(pair => pair.Key, pair => new UserDataRecord { Value = pair.Value });
                }
            }
            return result;
        }
    }
}
