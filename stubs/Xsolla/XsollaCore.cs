// Stand-in for the Xsolla SDK (Xsolla.Core: errors, orders, the in-app browser): a billing service is not rebuilt; nothing is paid here
// unless a test's own call says so (XsollaStandIn). Answers come on a later frame, as from a server.
using System;
using UnityEngine;

namespace Xsolla.Core
{
    public class Error
    {
        public string errorMessage;

        public override string ToString() => errorMessage;
    }

    public class OrderItem
    {
        public string sku;
    }

    public class OrderContent
    {
        public OrderItem[] items;
    }

    public class OrderStatus
    {
        public OrderContent content;
    }

    public class OrderData
    {
    }

    public static class XsollaWebBrowser
    {
        /// <summary>Opens the in-app browser: its object ("XsollaWebBrowser", with a Canvas) is made once and kept across scenes; it shows nothing.</summary>
        public static void Open(string url, bool forcePlatformBrowser = false)
        {
            Debug.Log("[Xsolla] browser opens " + url + " (no browser here)");
            if (GameObject.Find("XsollaWebBrowser") != null) return;
            var browser = new GameObject("XsollaWebBrowser");
            browser.AddComponent<Canvas>();
            UnityEngine.Object.DontDestroyOnLoad(browser);
        }
    }

    /// <summary>TEST ONLY: what the stand-in answers otherwise. Nothing but a test's own call may set these; each is reset when used.</summary>
    public static class XsollaStandIn
    {
        /// <summary>TEST ONLY: the next sign-in through the widget succeeds instead of being closed unsigned.</summary>
        public static bool SignInNextForTest;

        /// <summary>TEST ONLY: the next purchase answers paid instead of unpaid.</summary>
        public static bool ApproveNextPurchaseForTest;
    }

    internal static class StandInServer
    {
        /// <summary>Runs answer on the next frame, once.</summary>
        internal static void Later(Action answer)
        {
            EngineLoop.BeforeUpdate += Once;

            void Once()
            {
                EngineLoop.BeforeUpdate -= Once;
                answer();
            }
        }
    }
}
