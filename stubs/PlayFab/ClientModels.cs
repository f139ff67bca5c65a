// Stand-in for the PlayFab SDK (PlayFab.ClientModels): the request and result types that the game's calls use.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginResult
    {
        public string PlayFabId;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
        public uint DataVersion;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
        public uint? IfChangedFromDataVersion;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
        public uint DataVersion;
    }

    public class GetPlayerStatisticsRequest
    {
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class GetCatalogItemsRequest
    {
    }

    /// <summary>
    /// Empty in this stub, unlike the SDK's CatalogItem, which carries fields such as ItemId and
    /// DisplayName.
    /// </summary>
    public class CatalogItem
    {
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    [Serializable]
    public class ValidateGooglePlayPurchaseRequest
    {
        public string CurrencyCode;
        public uint? PurchasePrice;
        public string ReceiptJson;
        public string Signature;
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }

    /// <summary>
    /// Empty in this stub; the SDK's request carries the receipt data, currency code and purchase
    /// price.
    /// </summary>
    [Serializable]
    public class ValidateIOSReceiptRequest
    {
    }

    public class ValidateIOSReceiptResult
    {
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
    }
}
