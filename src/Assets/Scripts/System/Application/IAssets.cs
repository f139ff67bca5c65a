/*
 * Loads assets by string key asynchronously, preloads and releases them, and reports bundle cache
 * and download size state. It also holds an error flag, read by IsError and written by SetError.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.System.Application
{
    public interface IAssets
    {
        Task<T> Load<T>(string asset) where T : class;
        void Preload(string asset);
        void ClinUp();
        bool IsBundleLoaded(string asset);
        bool IsBundleInCache(string asset);
        IEnumerator GetBundleDownloadSize(string key);
        Dictionary<string, long> GetBundleSizes();
        bool IsError();
        void SetError(bool value);
    }
}
