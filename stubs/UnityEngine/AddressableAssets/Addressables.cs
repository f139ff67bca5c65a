// Stand-in for Unity Addressables (UnityEngine.AddressableAssets): content delivery is a server and is not rebuilt; loads come from the same placeholders as Resources, on the next frame, and nothing is to download.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle InitializeAsync() =>
            new AsyncOperationHandle(new ResourceOperation("InitializeAsync", () => null));

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) =>
            new AsyncOperationHandle<TObject>(new ResourceOperation("LoadAssetAsync " + key,
                () => Resources.Load(key.ToString(), typeof(TObject)) ?? throw new InvalidKeyException(key)));

        /// <summary>Everything is already here: nothing to download.</summary>
        public static AsyncOperationHandle DownloadDependenciesAsync(object key) =>
            new AsyncOperationHandle(new ResourceOperation("DownloadDependenciesAsync " + key, () => null));

        public static AsyncOperationHandle<long> GetDownloadSizeAsync(object key) =>
            new AsyncOperationHandle<long>(new ResourceOperation("GetDownloadSizeAsync " + key, () => 0L));

        public static void Release(AsyncOperationHandle handle) { }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key) : base("No asset for key " + key) { }
    }
}
