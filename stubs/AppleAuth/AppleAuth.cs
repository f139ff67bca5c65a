// Stand-in for the Sign in with Apple plug-in (AppleAuth, .Interfaces, .Enums, .Extensions, .Native): sign-in is not rebuilt; the platform
// is not supported here, and every attempt reports not signed in through its error callback, run by the manager's Update as the plug-in does.
using System;
using System.Collections.Generic;
using AppleAuth.Enums;
using AppleAuth.Interfaces;

namespace AppleAuth
{
    public struct AppleAuthLoginArgs
    {
        public readonly LoginOptions Options;

        public AppleAuthLoginArgs(LoginOptions options) => Options = options;
    }

    public class AppleAuthManager : IAppleAuthManager
    {
        /// <summary>False: there is no Apple sign-in on this platform.</summary>
        public static bool IsCurrentPlatformSupported => false;

        private readonly List<Action> m_pending = new List<Action>();

        public AppleAuthManager(IPayloadDeserializer payloadDeserializer)
        {
        }

        public void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> loginErrorCallback) =>
            m_pending.Add(() => loginErrorCallback?.Invoke(new NotSignedIn()));

        public void GetCredentialState(string userId, Action<CredentialState> successCallback, Action<IAppleError> errorCallback) =>
            m_pending.Add(() => errorCallback?.Invoke(new NotSignedIn()));

        /// <summary>No Apple ID is signed in here, so none is ever revoked.</summary>
        public void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback)
        {
        }

        /// <summary>Runs the callbacks that are due; the caller pumps it each frame.</summary>
        public void Update()
        {
            Action[] due = m_pending.ToArray();
            m_pending.Clear();
            foreach (Action callback in due) callback();
        }

        private sealed class NotSignedIn : IAppleError
        {
            public AuthorizationErrorCode Code => AuthorizationErrorCode.Failed;

            public override string ToString() => "not signed in: Sign in with Apple is not available here";
        }
    }
}

namespace AppleAuth.Enums
{
    [Flags]
    public enum LoginOptions { None = 0, IncludeFullName = 1, IncludeEmail = 2 }

    public enum CredentialState { Revoked, Authorized, NotFound }

    public enum AuthorizationErrorCode { Unknown, Canceled, Failed }
}

namespace AppleAuth.Interfaces
{
    public interface IAppleAuthManager
    {
        void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> loginErrorCallback);
        void GetCredentialState(string userId, Action<CredentialState> successCallback, Action<IAppleError> errorCallback);
        void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback);
        void Update();
    }

    public interface IPayloadDeserializer
    {
    }

    public interface ICredential
    {
        string User { get; }
    }

    public interface IPersonName
    {
        string GivenName { get; }
        string FamilyName { get; }
    }

    public interface IAppleIDCredential : ICredential
    {
        byte[] IdentityToken { get; }
        IPersonName FullName { get; }
    }

    public interface IAppleError
    {
        AuthorizationErrorCode Code { get; }
    }
}

namespace AppleAuth.Extensions
{
    public static class AppleErrorExtensions
    {
        public static AuthorizationErrorCode GetAuthorizationErrorCode(this IAppleError error) => error.Code;
    }
}

namespace AppleAuth.Native
{
    /// <summary>Reads the plug-in's answers; none come here.</summary>
    public class PayloadDeserializer : IPayloadDeserializer
    {
    }
}
