// Stand-in for the PlayFab SDK (PlayFab.CloudScriptModels): the cloud function request and result types.
using System;

namespace PlayFab.CloudScriptModels
{
    [Serializable]
    public class ExecuteFunctionRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteFunctionResult
    {
        public string FunctionName;
        public int ExecutionTimeMilliseconds;
        public object FunctionResult;
    }
}
