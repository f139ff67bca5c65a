// Stand-in for Unity's Resource Manager exceptions (UnityEngine.ResourceManagement.Exceptions): named by the scripts; loads here never go to a server.
using System;
using UnityEngine.ResourceManagement.Util;

namespace UnityEngine.ResourceManagement.Exceptions
{
    public class RemoteProviderException : Exception
    {
        public RemoteProviderException(string message, UnityWebRequestResult webRequestResult) : base(message)
            => WebRequestResult = webRequestResult;

        public UnityWebRequestResult WebRequestResult { get; }
    }
}

namespace UnityEngine.ResourceManagement.Util
{
    public class UnityWebRequestResult
    {
        public UnityWebRequestResult(string error) => Error = error;

        public string Error { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>Where a resource is found (named by the scripts' using lines).</summary>
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
    }
}
