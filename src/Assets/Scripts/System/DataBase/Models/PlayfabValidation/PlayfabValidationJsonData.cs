/*
 * Parses a Google purchase receipt made of three nested JSON layers using Unity's JsonUtility. The
 * outer object carries a Payload string, that string is itself JSON, and its json field is JSON
 * again. Each FromJson parses its own layer and then hands the embedded string to the next type
 * down to fill the typed field.
 */
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.PlayfabValidation
{
    public class PlayfabValidationJsonData
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
    }

    public class PlayfabValidationPayloadData
    {
        public PlayfabValidationJsonData JsonData;
        public string signature;
        public string json;
        
        public static PlayfabValidationPayloadData FromJson(string json) {

            PlayfabValidationPayloadData _result = JsonUtility.FromJson<PlayfabValidationPayloadData>(json);
            // The inner receipt arrives as a string, so it is parsed in a second step into
            // JsonData. A null or invalid json field therefore fails here, after the outer parse
            // has already succeeded.
            _result.JsonData = JsonUtility.FromJson<PlayfabValidationJsonData>(_result.json);

            return _result;
        }
    }

    public class PlayfabValidationGooglePurchase
    {
        public PlayfabValidationPayloadData PayloadData;
        public string Store;
        public string TransactionID;
        public string Payload;
        
        public static PlayfabValidationGooglePurchase FromJson(string json) {

            PlayfabValidationGooglePurchase _result = JsonUtility.FromJson<PlayfabValidationGooglePurchase>(json);
            // Payload must itself be a valid payload JSON string, because the layer below parses
            // it again.
            _result.PayloadData = PlayfabValidationPayloadData.FromJson(_result.Payload);
            
            return _result;
        }
    }
}
