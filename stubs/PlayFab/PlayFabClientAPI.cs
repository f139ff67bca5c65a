// Stand-in for the PlayFab SDK (PlayFabClientAPI, PlayFabCloudScriptAPI): a game's server is not rebuilt; login gives a local id,
// user data saved in this run is kept in memory and read back, every other call answers "no server here" through its error callback.
// As a server would, each call answers on a later frame (UnityEngine.EngineLoop.BeforeUpdate), never inside the call.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() => StandInServer.Player != null;

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            StandInServer.Answer(resultCallback, errorCallback, () =>
            {
                if (string.IsNullOrEmpty(request?.CustomId))
                    return StandInServer.Error<LoginResult>(PlayFabErrorCode.InvalidParams, "CustomId is required");
                // The SDK's server assigns each new account its own id; here the id is the first 8
                // bytes of the CustomId's SHA-256 hash as 16 hex characters, so the same CustomId
                // always maps to the same account.
                string id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(request.CustomId)), 0, 8);
                if (!StandInServer.Accounts.TryGetValue(id, out StandInServer.Account account))
                {
                    if (request.CreateAccount != true)
                        return StandInServer.Error<LoginResult>(PlayFabErrorCode.AccountNotFound, "no account for this CustomId");
                    StandInServer.Accounts[id] = account = new StandInServer.Account();
                }
                StandInServer.Player = account;
                return (new LoginResult { PlayFabId = id }, null);
            });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            StandInServer.Answer(resultCallback, errorCallback, () =>
            {
                // The SDK throws at the call when no one is logged in; this stub instead answers
                // with a NotAuthenticated error through the error callback on a later frame.
                // GetUserData below does the same.
                if (!IsClientLoggedIn())
                    return StandInServer.Error<UpdateUserDataResult>(PlayFabErrorCode.NotAuthenticated, "not logged in");
                StandInServer.Account player = StandInServer.Player;
                foreach (KeyValuePair<string, string> pair in request?.Data ?? new Dictionary<string, string>())
                    player.Data[pair.Key] = pair.Value;
                return (new UpdateUserDataResult { DataVersion = ++player.DataVersion }, null);
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            StandInServer.Answer(resultCallback, errorCallback, () =>
            {
                if (!IsClientLoggedIn())
                    return StandInServer.Error<GetUserDataResult>(PlayFabErrorCode.NotAuthenticated, "not logged in");
                StandInServer.Account player = StandInServer.Player;
                var result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>(), DataVersion = player.DataVersion };
                if (request?.IfChangedFromDataVersion == null || player.DataVersion > request.IfChangedFromDataVersion)
                    foreach (KeyValuePair<string, string> pair in player.Data)
                        if (request?.Keys == null || request.Keys.Contains(pair.Key))
                            result.Data[pair.Key] = new UserDataRecord { Value = pair.Value };
                return (result, null);
            });
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) =>
            StandInServer.Unavailable(resultCallback, errorCallback);

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback) =>
            StandInServer.Unavailable(resultCallback, errorCallback);

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback) =>
            StandInServer.Unavailable(resultCallback, errorCallback);

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback) =>
            StandInServer.Unavailable(resultCallback, errorCallback);

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback) =>
            StandInServer.Unavailable(resultCallback, errorCallback);
    }

    public static class PlayFabCloudScriptAPI
    {
        public static void ExecuteFunction(ExecuteFunctionRequest request, Action<ExecuteFunctionResult> resultCallback, Action<PlayFabError> errorCallback) =>
            StandInServer.Unavailable(resultCallback, errorCallback);
    }

    /// <summary>The run's "server": the accounts with their user data, in memory, and the one logged in; answers wait for the next frame.</summary>
    internal static class StandInServer
    {
        internal sealed class Account
        {
            internal readonly Dictionary<string, string> Data = new Dictionary<string, string>();
            internal uint DataVersion;
        }

        internal static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        internal static Account Player;

        static readonly List<Action> s_Pending = new List<Action>();
        static bool s_Hooked;

        /// <summary>On the next frame, runs handle (the server's work) and answers with its result or its error.</summary>
        internal static void Answer<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<(T result, PlayFabError error)> handle)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineLoop.BeforeUpdate += Drain;
            }
            s_Pending.Add(() =>
            {
                (T result, PlayFabError error) = handle();
                if (error != null) errorCallback?.Invoke(error);
                else resultCallback?.Invoke(result);
            });
        }

        internal static void Unavailable<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback) =>
            Answer(resultCallback, errorCallback, () => Error<T>(PlayFabErrorCode.ServiceUnavailable, "no server here"));

        internal static (T, PlayFabError) Error<T>(PlayFabErrorCode code, string message) =>
            (default, code == PlayFabErrorCode.ServiceUnavailable
                ? new PlayFabError { HttpCode = 503, HttpStatus = "ServiceUnavailable", Error = code, ErrorMessage = message }
                : new PlayFabError { HttpCode = 400, HttpStatus = "BadRequest", Error = code, ErrorMessage = message });

        static void Drain()
        {
            Action[] due = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action answer in due)
            {
                try { answer(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
