/*
 * Wraps Unity Addressables so callers can preload, load and release assets by address and learn
 * when a download has failed for network reasons. The constructor sets a process-wide
 * ResourceManager exception handler and starts Addressables initialization. Load records every
 * handle for ClinUp to release, and keeps each successful handle so that later loads of the same
 * address return its result at once. m_bundleSizes holds download sizes filled by
 * GetBundleDownloadSize; Preload and Load set an entry to 0 when the content arrives, which
 * IsBundleInCache reads as cached. Failed operations are mapped through GetDownloadError and
 * HandleError to the EventHolder's internet-error event.
 */
using Assets.Scripts.System.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.Exceptions;
using Zenject;

namespace Assets.Scripts.System.Application
{
    public class AssetsProvider : IAssets
    {
        /// <summary>
        /// Receives AssetDownloadComplete after each finished preload or load, including repeat
        /// loads, and OnDownloadInternetError for matched network errors.
        /// </summary>
        private EventHolder m_eventHolder;
        private bool m_isError;
        /// <summary>
        /// Successful Load handles by address; a key here is what IsBundleLoaded tests, and its
        /// Result is served to later Load calls.
        /// </summary>
        private Dictionary<string, AsyncOperationHandle> m_completeOperation = new Dictionary<string, AsyncOperationHandle>();
        /// <summary>
        /// A list per address, because the same address can be loaded again before its first load
        /// completes; every entry is released by ClinUp.
        /// </summary>
        private Dictionary<string, List<AsyncOperationHandle>> m_handles = new Dictionary<string, List<AsyncOperationHandle>>();
        /// <summary>
        /// Bytes left to download per key, as measured by GetBundleDownloadSize; set to 0 once a
        /// preload or load succeeds.
        /// </summary>
        private Dictionary<string, long> m_bundleSizes = new Dictionary<string, long>();

        [Inject]
        public AssetsProvider(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
            //в случае ошибки загрузки! вместо коллбэка здесь мы обрабатываем ошибку
            UnityEngine.ResourceManagement.ResourceManager.ExceptionHandler = DownloadExceptionHandler;
            // The returned handle is neither kept nor awaited.
            Addressables.InitializeAsync();
        }

        public void Preload(string asset)
        {
            Debug.Log("[Addressable] Preload asset: " + asset);
            // Only addresses that went through Load are skipped; Preload never adds to
            // m_completeOperation and records its result only in m_bundleSizes.
            if (IsBundleLoaded(asset))
            {
                Debug.Log("[Addressable] Asset " + asset + " is loaded. No need to preload");
                return;
            }

            // This handle is not added to m_handles, so ClinUp does not release it.
            var handler = Addressables.DownloadDependenciesAsync(asset);
            handler.Completed += h =>
            {
                string dlError = GetDownloadError(handler);
                if (string.IsNullOrEmpty(dlError) == false)
                {
                    HandleError(dlError);
                }
                else
                {
                    Debug.Log("[Addressable] Preload complete: " + asset);
                    m_eventHolder.AssetDownloadComplete(asset);
                    m_bundleSizes[asset] = 0;
                }
            };
        }

        public bool IsBundleLoaded(string asset)
        {
            return m_completeOperation.ContainsKey(asset);
        }

        public bool IsBundleInCache(string asset)
        {
            // Keys never measured count as cached; only a measured non-zero size gives false.
            // Example: a size of 2048 gives false until Preload or Load sets it to 0.
            return m_bundleSizes.ContainsKey(asset) ? m_bundleSizes[asset] == 0 : true;
        }

        /// <summary>
        /// Must be run as a coroutine; the key appears in GetBundleSizes only after it ends, and
        /// the size handle is released once its result is read.
        /// </summary>
        public IEnumerator GetBundleDownloadSize(string key)
        {
            var op = Addressables.GetDownloadSizeAsync(key);
            yield return op;
            yield return op.WaitForCompletion();
            long sizeToDownload = op.Result;
            Addressables.Release(op);
            m_bundleSizes[key] = sizeToDownload;
            yield return null;
        }

        public Dictionary<string, long> GetBundleSizes()
        {
            // Returns the live dictionary, so later measurements and loads show through it.
            return m_bundleSizes;
        }

        public async Task<T> Load<T>(string asset) where T : class
        {
            Debug.Log("[Addressable] Asset provider load asset " + asset);
            if (IsBundleLoaded(asset))
            {
                Debug.Log("[Addressable] Asset " + asset + " is already loaded");
                m_eventHolder.AssetDownloadComplete(asset);
                // The cast uses "as", so asking for a different type than the first load gives
                // null rather than an exception.
                return m_completeOperation[asset].Result as T;
            }
            var handler = Addressables.LoadAssetAsync<T>(asset);
            
            handler.Completed += h =>
            {
                string dlError = GetDownloadError(handler);
                if (string.IsNullOrEmpty(dlError) == false)
                {
                    HandleError(dlError);
                }
                else if (h.Status == AsyncOperationStatus.Succeeded)
                {
                    Debug.Log("[Addressable] Asset " + asset + ": download complete");
                    m_eventHolder.AssetDownloadComplete(asset);
                    // Two overlapping loads of one address both arrive here; the check keeps
                    // Dictionary.Add from throwing on the second.
                    if (IsBundleLoaded(asset) == false)
                    {
                        m_bundleSizes[asset] = 0;
                        m_completeOperation.Add(asset, h);
                    }

                }
            };
            
            AddHandle(asset, handler);
            return await handler.Task;
        }

        /// <summary>
        /// Releases one handle per Load call and forgets completed loads, so the next Load of an
        /// address starts a new operation; m_bundleSizes is left as it is.
        /// </summary>
        public void ClinUp()
        {
            foreach (var list in m_handles.Values)
            {
                foreach (var hdl in list)
                {
                    Addressables.Release(hdl);
                }
            }
            m_handles.Clear();
            m_completeOperation.Clear();
        }

        private void AddHandle<T>(string key, AsyncOperationHandle<T> handle) where T : class
        {
            if (!m_handles.TryGetValue(key, out List<AsyncOperationHandle> handles))
            {
                handles = new List<AsyncOperationHandle>();
                m_handles[key] = handles;
            }
            handles.Add(handle);
        }

        private void DownloadExceptionHandler(AsyncOperationHandle handle, Exception exception)
        {
            Debug.Log(string.Format("[Addressable] Exception type {0}. Message: '{1}. Handle: {2}'", exception.GetType(), exception.Message, handle.DebugName));
        }

        /// <summary>
        /// Returns null unless the handle failed and a RemoteProviderException sits somewhere in
        /// its InnerException chain; the first one found supplies the web request's error text.
        /// </summary>
        private string GetDownloadError(AsyncOperationHandle fromHandle)
        {
            if (fromHandle.Status != AsyncOperationStatus.Failed)
            {
                return null;
            }
            Exception ex = fromHandle.OperationException;
            while (ex != null)
            {
                if (ex is RemoteProviderException webex)
                {
                    return webex.WebRequestResult.Error;
                }
                ex = ex.InnerException;
            }
            return null;
        }

        private void HandleError(string dlError)
        {
            Debug.Log("[Addressable] Error string to handle: " + dlError);

            // Exact string match; any other error is only logged.
            switch (dlError)
            {
                case "Cannot connect to destination host":
                case "Failed to receive data":
                case "Unable to complete SSL connection":
                case "Failed to transmit data":
                    m_eventHolder.OnDownloadInternetError();
                    break;
            }
        }

        public bool IsError()
        {
            return m_isError;
        }

        public void SetError(bool value)
        {
            m_isError = value;
        }
    }
}
