// Stand-in for the Xsolla SDK (Xsolla.Auth): sign-in is not rebuilt; there is no saved token, and the sign-in widget closes unsigned.
using System;
using Xsolla.Core;

namespace Xsolla.Auth
{
    public static class XsollaAuth
    {
        /// <summary>False: no token was saved by an earlier sign-in.</summary>
        public static bool AuthViaSavedToken() => false;

        /// <summary>The widget is closed without signing in (onCancel), unless a test set XsollaStandIn.SignInNextForTest.</summary>
        public static void AuthWithXsollaWidget(Action onSuccess, Action<Error> onError, Action onCancel)
        {
            StandInServer.Later(() =>
            {
                if (!XsollaStandIn.SignInNextForTest)
                {
                    UnityEngine.Debug.Log("[Xsolla] sign-in widget closed: not signed in");
                    onCancel?.Invoke();
                    return;
                }
                XsollaStandIn.SignInNextForTest = false;
                onSuccess?.Invoke();
            });
        }
    }
}
