using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PlayfabValidation;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.UI.Panel.SplashScreen;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.CloudScriptModels;
using UnityEngine;
using UnityEngine.Purchasing;
using AsyncOperation = Cysharp.Threading.Tasks.UniTask.Awaiter;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.System.DataBase.Networck
{
    public class PlayFabService : MonoBehaviour
    {
        public class GameProgressDTO
        {
            public int CurrentLevel { get; set; }
            public int StarsCount { get; set; }
            public int CrystalsCount { get; set; }
        }

        public class PlayFabFunctionResult<T>
        {
            public T Payload { get; set; }
            public PlayFabError Error { get; set; }
            public string ErrorString { get; set; }

            public string ErrorMessage => Error?.ErrorMessage ?? ErrorString;

            public bool Success { get; set; } = true;

            public PlayFabFunctionResult() { }

            public PlayFabFunctionResult(T payload)
            {
                Payload = payload;
            }

            public PlayFabFunctionResult(bool success, PlayFabError error)
            {
                Success = success;
                Error = error;
            }

            public PlayFabFunctionResult(bool success, string error)
            {
                Success = success;
                ErrorString = error;
            }
        }
        public class CupUpdateProfileDTO
        {
            public string Name { get; set; }
            public string Region { get; set; }
            public int? IconID { get; set; }
            public DateTimeOffset? IconGlowEndDate { get; set; }
        }

        public class CupPostScoreDTO
        {
            public long Created { get; set; }
            public string Region { get; set; }
            public int Score { get; set; }
        }
        public class CupScoreDTO
        {
            public string Name { get; set; }
            public string Region { get; set; }
            public int Score { get; set; }
            public bool IsMe { get; set; }
            public int IconID { get; set; }
            public bool IconGlow { get; set; }
        }

        public class CupInfoDTO
        {
            public long? ID { get; set; }
            public bool IsActive { get; set; }
            public DateTimeOffset TimeBegin { get; set; }
            public DateTimeOffset TimeEnd { get; set; }
            public bool IsCalculating { get; set; }
            public bool IsCalculated { get; set; }
        }

        private bool m_isInitialized;
        private string m_deviceId = String.Empty;

        public string DeviceId
        {
            get { return m_deviceId; }
        }

        private string m_playFabId = string.Empty;

        public string PlayFabId
        {
            get { return m_playFabId;}
        }

        private Action m_delayedAction;
        private Action m_onDoneAction;

        private bool m_isLoginFailed = true;
        private bool m_SaveDataRecurringStarted;

        private PurchaseHistoryData m_purchaseHistoryData;

        private List<CatalogItem> m_catalog;

        private bool m_loginStart;

        public void InitPlayFabService(EventHolder eventHolder)
        {
            eventHolder.OnInitializePlayFabEvent += InitializePlayFab;
            eventHolder.OnForcCloudSaveEvent += CollectAndSend;
        }

        private void InitializePlayFab()
        {
            if (Singleton<ApplicationContainer>.Instance.IsDebugMode)
                PlayFabSettings.staticSettings.TitleId = "YOUR_DEBUG_TITLE_ID";
            else
                PlayFabSettings.staticSettings.TitleId = "YOUR_TITLE_ID";
            Debug.Log("[Playfab] Init playfab");
            if(!m_SaveDataRecurringStarted)
            {
                StartCoroutine(SaveDataRecurring());
                m_SaveDataRecurringStarted = true;
            }
        }

        [Obsolete("Sample method.", true)]
        public void SetScore(float value)
        {
            PlayFabClientAPI.ExecuteCloudScript(
                new ExecuteCloudScriptRequest()
                {
                    FunctionName = "updateStats",
                    FunctionParameter = new {value},
                    GeneratePlayStreamEvent = true
                }, PlayerStaticticsUpdated, Debug.LogError);
        }

        [Obsolete("Sample method.", true)]
        public void SetLevelScore(float score, int levelNumber)
        {
            var request = new UpdateUserDataRequest
            {
                Data = new Dictionary<string, string>{}
            };
            request.Data.Add("LevelNumber" + levelNumber.ToString(), score.ToString());
            PlayFabClientAPI.UpdateUserData(request,
                result =>
                {
                    Debug.Log("Successfully updated user data");
                }, error =>
                {
                    Debug.Log("Got error setting user data Ancestor to Arthur");
                    Debug.Log(error.GenerateErrorReport());
                });
        }

        [Obsolete("Sample method.", false)]
        public float GetLevelScore(int levelNumber)
        {
            float score = -1;
            var request = new GetUserDataRequest()
            {
                Keys = new List<string> {"LevelNumber" + levelNumber.ToString()}
            };
            PlayFabClientAPI.GetUserData(request,
                result =>
                {
                    
                    Debug.Log("Got user data:");
                    if (result.Data == null)
                    {
                        Debug.Log($"No Score in Level {levelNumber}");
                        return;
                    }

                    Debug.Log("Ancestor: " + result.Data["LevelNumber" + levelNumber.ToString()].Value);
                },
                error =>
                {
                    Debug.Log("Got error retrieving user data:");
                    Debug.Log(error.GenerateErrorReport());
                });

            return score;
        }

        public void GetStats()
        {
            PlayFabClientAPI.GetPlayerStatistics(
                new GetPlayerStatisticsRequest(),
                OnGetStats,
                Debug.LogError);
        }

        private void OnGetStats(GetPlayerStatisticsResult result)
        {
            Debug.Log("Got player statistic:");
            foreach (var eachStat in result.Statistics)
            {
                Debug.Log(string.Format("statistic [{0}]: {1}", eachStat.StatisticName, eachStat.Value));
            }
        }

        private void PlayerStaticticsUpdated(ExecuteCloudScriptResult obj)
        {
            Debug.Log("SetSackses");
        }

        public void ValidatePurchse(string reciptData, string productId, Action onDone)
        {
            m_onDoneAction = onDone;
        }

        public void ValidatePurchaseAndroid(PurchaseEventArgs args, Action onDone)
        {
            Debug.Log("[Playfab] start ValidatePurchaseAndroid");
            m_onDoneAction = onDone;

            Action validate = () =>
            {
                PlayfabValidationGooglePurchase clientData =
                    PlayfabValidationGooglePurchase.FromJson(
                        args.purchasedProduct.receipt);
                var request = new ValidateGooglePlayPurchaseRequest
                {
                    CurrencyCode = args.purchasedProduct.metadata.isoCurrencyCode,
                    //product price in the local currency scaled by a factor of 100.
                    PurchasePrice = (uint)(args.purchasedProduct.metadata.localizedPrice * 100),
                    ReceiptJson = clientData.PayloadData.json,
                    Signature = clientData.PayloadData.signature
                };
                Debug.Log("[Playfab] Try to validate purchase. Receipt: " + request.ReceiptJson);
                PlayFabClientAPI.ValidateGooglePlayPurchase(request, result =>
                {
                    Debug.Log("[Playfab] Purchase succeed!");
                    Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                    m_onDoneAction?.Invoke();
                    m_onDoneAction = null;
                }, (error) =>
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                    Debug.Log($"[Playfab] Validation failed: " + error.GenerateErrorReport());
                    Debug.Log($"[Playfab] Error code: {error.Error.ToString()}, http: {error.HttpCode}, status: {error.HttpStatus}");
                    if (error.Error == PlayFabErrorCode.MarkPlayerForReportDisabled)
                        CacheValidationRequest(request, args.purchasedProduct.definition.id);
                });
            };

            if (!m_isInitialized)
            {
                m_delayedAction = validate;
            }
            else
            {
                validate();
            }
        }

        private void Login()
        {
            if (m_loginStart)
                return;
            
            m_loginStart = true;
            Console.LOG("[Playfab] Trying to login");
#if UNITY_ANDROID || UNITY_IOS
            m_deviceId = GetMobileID();

            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest
            {
                CustomId = m_deviceId,
                CreateAccount = true
            }, OnLoginSuccess, OnLoginFailure);
#else
            RepeatLoginIfNeeded();
#endif
        }

        private string GetMobileID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        private void OnLoginSuccess(LoginResult loginResult)
        {
            Console.LOG("[Playfab] Login success with id: " + loginResult.PlayFabId);
            m_playFabId = loginResult.PlayFabId;
            Console.LOG("!!! device id: " + m_deviceId + ", playfab id: " + m_playFabId);
            m_isInitialized = true;

            m_delayedAction?.Invoke();

            m_delayedAction = null;

            IsLoggedIntoCloud = true;
            m_isLoginFailed = false;
            m_loginStart = false;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayFabLogined();
            
            PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), (result) =>
            {
                m_catalog = result.Catalog;
            }, (error) =>
            {
                Debug.LogError(error.GenerateErrorReport());
            });

            ValidateCachedPurchaseIfNeeded();
            ValidateCloudSave();
        }

        private void OnLoginFailure(PlayFabError err)
        {
            m_isLoginFailed = true;
            m_loginStart = false;
            Console.LOG("[Playfab] Login failure Error = " + err.GenerateErrorReport());
            RepeatLoginIfNeeded();
        }

        private async void RepeatLoginIfNeeded()
        {
            await Cysharp.Threading.Tasks.UniTask.Delay(TimeSpan.FromSeconds(10));
            
            if (!IsLoggedIntoCloud && m_isLoginFailed)
                Login();
        }

        private void CacheValidationRequest(ValidateGooglePlayPurchaseRequest request, string productId)
        {
            Console.LOG("[PlayFab] Caching validation request");
            var jsonData = JsonUtility.ToJson(request);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_VALIDATION_REQUEST, jsonData);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_PRODUCT_ID, productId);
        }

        private void CacheValidationRequest(ValidateIOSReceiptRequest request, string productId)
        {
            Console.LOG("[PlayFab] Caching validation request");
            var jsonData = JsonUtility.ToJson(request);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_VALIDATION_REQUEST, jsonData);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_PRODUCT_ID, productId);
        }

        private void ValidateCachedPurchaseIfNeeded()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_VALIDATION_REQUEST);
        }

        private void ValidateCachedRequest(ValidateIOSReceiptRequest request, string productId)
        {
            //returning state to initial{
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_VALIDATION_REQUEST);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_PRODUCT_ID);
            //}

            PlayFabClientAPI.ValidateIOSReceipt(request, OnValidateResault =>
            {
                ProductMeta metaData = Singleton<ApplicationContainer>.Instance.PurchaseController.ProductData.Find(
                    it => it.AppstoreID == productId);

                if (metaData != null)
                {
                    Singleton<ApplicationContainer>.Instance.PurchaseBundleHandler.ApplyBundlePurchase(metaData.ProductID, false);
                    Console.LOG($"[PlayFab] Cached purchase validated successfully. Id = {productId}. Raw result: {OnValidateResault}");
                }
                else
                {
                    Debug.Log("[Playfab] META FOR PRODUCT ID: " + productId + " - Not found");
                }
            }, errore =>
            {
                if(errore.Error == PlayFabErrorCode.MarkPlayerForReportDisabled)
                {
                    CacheValidationRequest(request, productId);
                }

                Console.LOG($"[PlayFab] Error validating cached purchse: {errore}");
            });
        }

        private void ValidateCachedRequest(ValidateGooglePlayPurchaseRequest request, string productID)
        {
            //returning state to initial{
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_VALIDATION_REQUEST);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAYFAB_CACHED_PRODUCT_ID);
            //}

            PlayFabClientAPI.ValidateGooglePlayPurchase(request, result =>
            {
                Debug.Log("[Playfab] Cached purchase succeed! " + productID);
                ProductMeta metaData = Singleton<ApplicationContainer>.Instance.PurchaseController.ProductData.Find(
                    it => it.GoogleplayID == productID);

                if (metaData != null)
                {
                    Singleton<ApplicationContainer>.Instance.PurchaseBundleHandler.ApplyBundlePurchase(metaData.ProductID, false);
                }
                else
                {
                    Debug.Log("[Playfab] META FOR PRODUCT ID: " + productID + " - Not found");
                }
            }, (error) =>
            {
                Debug.Log("[Playfab] Cached purchase validation failed: " + error.GenerateErrorReport());
                if (error.Error == PlayFabErrorCode.MarkPlayerForReportDisabled)
                {
                    CacheValidationRequest(request, productID);
                }
            });
        }

        public bool IsPlayfabLoggedIn => true;

        public bool IsPlayfabLoggedInReal 
        {
            get
            {
                bool isLogined = PlayFabClientAPI.IsClientLoggedIn();
                if (!isLogined)
                {
                    IsLoggedIntoCloud = false;
                    RepeatLoginIfNeeded();
                }

                return isLogined;
            }
        }

        private void SetServerDataVersion(uint version)
        {
            PlayerPrefs.SetString(CLOUD_DATA_VERSION, version.ToString()!);
        }

        private bool IsLoggedIntoCloud = false;

        #region Data Validation

        private const string CLOUD_DATA_VERSION = "CloudDataVersion";
        private const string UNSAVED_CHANGES = "CloudUnsavedChanges";
        private const string UNSAVED_CUP_SCORES = "CloudUnsavedCupScores";
        
        private const int UPDATE_DATA_ITEM_LIMIT = 10;
        private const int MIN_UPDATE_INTERVAL = 30;
        private const int UPDATE_INTERVAL_INCREMENT = 30;
        private const int BULK_UPDATE_MIN_INTERVAL = 3;
        private int UpdateInterval = MIN_UPDATE_INTERVAL;

        private bool IsCloudSaveValidated = false;
        private bool IsCloudSaveValidationInProgress = false;

        int successUpdateCount = 0;

        private HashSet<string> _unsavedChanges = null;

        private HashSet<string> UnsavedChanges
        {
            get
            {
                if (_unsavedChanges == null)
                {
                    var str = PlayerPrefs.GetString(UNSAVED_CHANGES);
                    _unsavedChanges = new HashSet<string>(str.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                return _unsavedChanges;
            }
        }
        
        private HashSet<string> GetUnsavedChanges()
        {
            return UnsavedChanges;
        }

        private void RegisterUnsavedChange(string key)
        {
            UnsavedChanges.Add(key);
            PlayerPrefs.SetString(UNSAVED_CHANGES, String.Join(",", UnsavedChanges));
        }
        
        private void RegisterSavedChange(Dictionary<string, string> savedItems)
        {
            var localChanges = UnsavedChanges;
            
            foreach (var key in savedItems.Keys)
            {
                if (!dataToSend.ContainsKey(key) && !markedToSend.Contains(new InstanceKey(key)))
                {
                    // Data updated from start to end and was not marked to update

                    localChanges.Remove(key);
                }
            }
            
            PlayerPrefs.SetString(UNSAVED_CHANGES, String.Join(",", localChanges));
        }

        private bool disableUpdates = false;
        
        private void ValidateCloudSave()
        {
            IsCloudSaveValidationInProgress = true;

            var request = new GetUserDataRequest
            {
                    Keys = null
            };
            
            string str_version = PlayerPrefs.GetString(CLOUD_DATA_VERSION);
            uint version;
            if (!String.IsNullOrEmpty(str_version) && 
                uint.TryParse(str_version, out version))
            {
                request.IfChangedFromDataVersion = version;
            }

            PlayFabClientAPI.GetUserData(request, (result) =>
            {
                HashSet<string> unsavedChanges = new HashSet<string>();
                if(!PlayerPrefs.HasKey("HAVE_RESET_CLIENT_CHANGES_V1"))
                {
                    PlayerPrefs.SetString(UNSAVED_CHANGES, "");
                    UnsavedChanges.Clear();
                    PlayerPrefs.SetInt("HAVE_RESET_CLIENT_CHANGES_V1", 1);
                }
                else
                {
                    unsavedChanges = GetUnsavedChanges();
                }

                bool isLocalChangesAvailable = unsavedChanges.Any();
                bool isCloudDataAvailable = result.Data.Any();

                var factory = DataStateFactory.Instance;

                Debug.LogWarning($"ValidateCloudSave DONE ver={result.DataVersion}");

                if (result.DataVersion == 0)
                {
                    UploadAllDataToCloud();
                }
                else
                {
                    Action useLocal = () => UploadDataToCloud(unsavedChanges, false, () =>
                    {
                        PlayerPrefs.SetString(UNSAVED_CHANGES, "");
                        UnsavedChanges.Clear();
                    });

                    if (!isCloudDataAvailable && isLocalChangesAvailable)
                    {
                        useLocal();
                    }
                    else if (isCloudDataAvailable)
                    {
                        var state = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                            .Global;
                        
                        var localProgress = new GameProgressDTO
                        {
                            CurrentLevel = (int) state.CurrentLevel,
                            StarsCount = (int) state.StarsCount,
                        };
                        
                        var cloudProgress = new GameProgressDTO
                        {
                            CurrentLevel = 0,
                            StarsCount = 0,
                        };

                        Action useCloud = () =>
                        {
                            try
                            {
                                disableUpdates = true;
                                foreach (var item in result.Data)
                                {
                                    factory.Deserialize(new InstanceKey(item.Key), item.Value.Value);
                                }
                            }
                            finally
                            {
                                disableUpdates = false;
                            }

                            CompleteCloudValidation();
                        };

                        if (isLocalChangesAvailable)
                        {
                            // changes in both -> the player chooses
                            ShowVersionSelectionDialog(localProgress, cloudProgress, useLocal, useCloud);
                        }
                        else
                        {
                            // no changes in local -> use cloud
                            useCloud();
                        }
                    }
                    else
                    {
                        CompleteCloudValidation();
                    }
                }
            
            }, (error) =>
            {
                Debug.LogError("ValidateCloudSave: ERROR " + error.ErrorMessage);
                IsCloudSaveValidationInProgress = false;
            });
        }

        private void CompleteCloudValidation()
        {
            IsCloudSaveValidated = true;
            IsCloudSaveValidationInProgress = false;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDataValidatComplete();
        }

        private void ShowVersionSelectionDialog(GameProgressDTO localData, GameProgressDTO cloudData, Action chooseLocal, Action chooseCloud)
        {
            string title = I2.Loc.LocalizationManager.GetTranslation("common/data_source_selection_header");
            string body = I2.Loc.LocalizationManager.GetTranslation("common/data_source_selection_body");
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowDataSourceWindow(title, body, chooseLocal, chooseCloud);
        }
        
        private void UploadAllDataToCloud()
        {
            UploadDataToCloud(GetAllDataForCloud(), true, () =>
            {
            });
        }

        private Dictionary<string, string> GetAllDataForCloud()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            var gameState = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState;

            if (gameState.CrystalsCountState != null)
                data.Add(gameState.CrystalsCountState.InstanceKey, gameState.CrystalsCountState.Serialize());

            if (gameState.BoostConsumableState != null)
                data.Add(gameState.BoostConsumableState.InstanceKey, gameState.BoostConsumableState.Serialize());

            if (gameState.BoostNonConsumableState != null)
                data.Add(gameState.BoostNonConsumableState.InstanceKey, gameState.BoostNonConsumableState.Serialize());

            if (gameState.EnergyBotelState != null)
                data.Add(gameState.EnergyBotelState.InstanceKey, gameState.EnergyBotelState.Serialize());

            return data;
        }

        private void UploadDataToCloud(HashSet<string> keys, bool clearDataBefore, Action onSuccessAction)
        {
            var factory = DataStateFactory.Instance;
            
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (var key in keys)
            {
                data[key] = factory.Serialize(new InstanceKey(key));
            }
            UploadDataToCloud(data, clearDataBefore, onSuccessAction);
        }

        private void UploadDataToCloud(Dictionary<string, string> data, bool clearDataBefore, Action onSuccessAction)
        {
            if (!clearDataBefore && data.Count <= UPDATE_DATA_ITEM_LIMIT)
            {
                var updateRequest = new UpdateUserDataRequest
                    { Data = data };
                PlayFabClientAPI.UpdateUserData(updateRequest, (result) =>
                {
                    Debug.LogWarning($"UploadDataToCloud[clientAPI]: DONE, DataVersion={result.DataVersion}");

                    SetServerDataVersion(result.DataVersion);
                    CompleteCloudValidation();
                    onSuccessAction();

                }, (error) =>
                {
                    Debug.LogError($"UploadDataToCloud[clientAPI]: ERROR " + error.ErrorMessage);
                });
            }
            else
            {
                StartCoroutine(UploadDataToCloudWithProgressBar(data, clearDataBefore, onSuccessAction));
            }
        }

        private IEnumerator UploadDataToCloudWithProgressBar(Dictionary<string, string> data, bool clearDataBefore, Action onSuccessAction)
        {
            uint version = 0;
            var counter = 0;
            var parts = data.GroupBy(x => counter++ / UPDATE_DATA_ITEM_LIMIT).ToArray();

            bool update_started = false;

            Debug.Log($"[BULK_UPLOAD] start: {parts.Length} portions");
            var header = I2.Loc.LocalizationManager.GetTranslation("common/data_upload_header_text");
            var body = I2.Loc.LocalizationManager.GetTranslation("common/data_upload_body_text");
            var splashScreen = Singleton<ApplicationContainer>.Instance.UIController
                                                                .SplashScreen;

            var progressBarWindow = splashScreen;
            progressBarWindow.SetPartsCount(parts.Length);

			bool updateFailed = false;
			string updateFailReason;

            foreach (var part in parts)
            {
                Debug.Log($"[BULK_UPLOAD] begin portion");

                var data_part = new Dictionary<string, string>();
                foreach (var pair in part)
                {
                    data_part.Add(pair.Key, pair.Value);
                }

                var updateRequest = new UpdateUserDataRequest
                    { Data = data_part };

                bool updatePending = true;

                PlayFabClientAPI.UpdateUserData(updateRequest, (result) =>
                {
                    Debug.Log($"[BULK_UPLOAD] portion saved");
                    progressBarWindow.UpdateWindowProgressBar();
                    version = result.DataVersion;
                    updatePending = false;
                }, (error) =>
                {
                    Debug.LogError($"[BULK_UPLOAD] portion ERROR");
                    Debug.LogError(error);
                    updatePending = false;
					updateFailed = true;
					updateFailReason = error.ErrorMessage;
                });

                // wait minimum packet interval
                // scale time for each packets, so each packet run without overload
                for (int packetInterval = 0; packetInterval < BULK_UPDATE_MIN_INTERVAL || (!updateFailed && updatePending); ++packetInterval)
                {
                    Debug.Log($"[BULK_UPLOAD] Wait 1s");
                    yield return new WaitForSeconds(1f);
                }
                
				if (updateFailed)
				{
					break;
				}

                Debug.Log($"[BULK_UPLOAD] done portion");
            }

            Debug.Log($"[BULK_UPLOAD] ALL portions done: success={!updateFailed}");

            if (!updateFailed)
            {
                SetServerDataVersion(version);
                CompleteCloudValidation();
                onSuccessAction();
            }

        }

        #endregion

        #region Saving

        private Dictionary<string, string> dataToSend = new Dictionary<string, string>();

        private readonly HashSet<InstanceKey> markedToSend = new HashSet<InstanceKey>();

        private Dictionary<string, string> dataInFlight = new Dictionary<string, string>();

        public void MarkToSave(InstanceKey key)
        {
            if (disableUpdates)
                return;

            markedToSend.Add(key);

            RegisterUnsavedChange(key);
        }

        public void SaveImmediate(InstanceKey key)
        {
            if (disableUpdates)
                return;

            if (IsCloudSaveValidated)
            {
                dataToSend[key] = DataStateFactory.Instance.Serialize(key);

                RegisterUnsavedChange(key);
                
                SendDataNow();
            }
            else
            {
                MarkToSave(key);
            }

        }

        private IEnumerator SaveDataRecurring()
        {
            while (true)
            {
                yield return new WaitForSeconds(UpdateInterval);

                CollectAndSend();
            }
        }

        private void CollectAndSend()
        {
            if (!IsCloudSaveValidated)
            {
                return;
            }

            var factory = DataStateFactory.Instance;
            //serialize all marked to save instances
            while (markedToSend.Any())
            {
                var first = markedToSend.First();
                dataToSend[first] = factory.Serialize(first);

                markedToSend.Remove(first);
            }

            //send all new and inflight data in one shot
            try
            {
                SendDataNow();

            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        private void SendDataNow()
        {
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (!Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable())
                    return;

                if (!IsCloudSaveValidated)
                {
                    return;
                }

                if (!dataInFlight.Any())
                {
                    if (!dataToSend.Any())
                        return;

                    // data could be send in big packet, split them to smaller ones 
                    if (dataToSend.Count > UPDATE_DATA_ITEM_LIMIT)
                    {
                        Debug.LogWarning($"SendDataNow: too much data to send: {dataToSend.Count}. Taking first {UPDATE_DATA_ITEM_LIMIT}");
                        dataInFlight =
                            dataToSend
                                .Take(UPDATE_DATA_ITEM_LIMIT)
                                .ToDictionary(x => x.Key, x => x.Value);

                        dataToSend = dataToSend.Skip(UPDATE_DATA_ITEM_LIMIT).ToDictionary(x => x.Key, x => x.Value);
                    }
                    else
                    {
                        dataInFlight = new Dictionary<string, string>(dataToSend);
                        dataToSend.Clear();
                    }
                }
                else
                {
                    Debug.LogWarning("DataInFlight not empty: retrying");
                }

                DoSendDataNow();
            });
        }

        private void DoSendDataNow()
        {
            Debug.LogWarning("SendDataNow: " + String.Join(",", dataInFlight.Keys));
            var request = new UpdateUserDataRequest
            {
                Data = new Dictionary<string, string>(dataInFlight)
            };

            PlayFabClientAPI.UpdateUserData(request, (result) =>
            {
                Debug.LogWarning($"SendDataNow: DONE, DataVersion={result.DataVersion}");
                    
                SetServerDataVersion(result.DataVersion);
                RegisterSavedChange(dataInFlight);
                dataInFlight.Clear();

                if (successUpdateCount > 0 && UpdateInterval > MIN_UPDATE_INTERVAL)
                {
                    UpdateInterval = Math.Max(MIN_UPDATE_INTERVAL, UpdateInterval - UPDATE_INTERVAL_INCREMENT);
                }

                ++successUpdateCount;
            }, (error) =>
            {
                Debug.LogError("SendDataNow: ERROR " + error.ErrorMessage);
                //Network error. Just ignore and retry with next cycle

                if (successUpdateCount > 0)
                {
                    successUpdateCount = 0;
                }
                --successUpdateCount;

                if (error.Error == PlayFabErrorCode.RateLimitExceeded)
                {
                    UpdateInterval += UPDATE_INTERVAL_INCREMENT;
                }
            });
        }

        #endregion

        #region Cup

        private Dictionary<long, int> _unsavedCupScores = null;

        private Dictionary<long, int> UnsavedCupScores
        {
            get
            {
                if (_unsavedCupScores == null)
                {
                    var str = PlayerPrefs.GetString(UNSAVED_CUP_SCORES);
                    _unsavedCupScores = JsonConvert.DeserializeObject<Dictionary<long, int>>(str) ?? new Dictionary<long, int>();
                }

                return _unsavedCupScores;
            }
        }

        private void RegisterUnsavedCupScore(int score)
        {
            var ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            UnsavedCupScores[ts] = score;
            
            PlayerPrefs.SetString(UNSAVED_CUP_SCORES, JsonConvert.SerializeObject(UnsavedCupScores));
        }

        private void RegisterCupScoreSaved(List<CupPostScoreDTO> saved)
        {
            foreach (var one in saved)
            {
                UnsavedCupScores.Remove(one.Created);
            }
            
            
            PlayerPrefs.SetString(UNSAVED_CUP_SCORES, JsonConvert.SerializeObject(UnsavedCupScores));
        }

        public void Cup_JoinCup(string name, string region, DateTimeOffset iconGlowEndDate, int iconID, 
            Action successAction)
        {
            var requestDTO = new CupUpdateProfileDTO
            {
                Name = name,
                Region = region,
                IconGlowEndDate = iconGlowEndDate,
                IconID = iconID
            };
            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_JoinCup",
                FunctionParameter = requestDTO,
                GeneratePlayStreamEvent = false,
            }, Cup_JoinCupResult(successAction), ErrorAction);
        }

        private Action<ExecuteFunctionResult> Cup_JoinCupResult(Action successAction)
        {
            var success = successAction;
            return (res =>
            {
                Debug.Log($"Cup_JoinCupResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result = JsonConvert.DeserializeObject<PlayFabFunctionResult<object>>(res.FunctionResult.ToString());

                if (result == null)
                {
                    Debug.LogError("Cup_JoinCupResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    Debug.LogError($"Cup_JoinCupResult: {result.ErrorMessage}");
                    return;
                }
                
                success();
            });
        }
        
        public void Cup_UpdateProfile(string name, string region,
            Action successAction)
        {
            var requestDTO = new CupUpdateProfileDTO
            {
                Name = name,
                Region = region
            };
            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_UpdateProfile",
                FunctionParameter = requestDTO,
                GeneratePlayStreamEvent = false,
            }, Cup_UpdateProfileResult(successAction), ErrorAction);
        }

        private Action<ExecuteFunctionResult> Cup_UpdateProfileResult(Action successAction)
        {
            var success = successAction;
            return (res =>
            {
                Debug.Log($"Cup_UpdateProfileResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result = JsonConvert.DeserializeObject<PlayFabFunctionResult<object>>(res.FunctionResult.ToString());

                if (result == null)
                {
                    Debug.LogError("Cup_UpdateProfileResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    Debug.LogError($"Cup_UpdateProfileResult: {result.ErrorMessage}");
                    return;
                }
                
                success?.Invoke();
            });
        }

        public void Cup_PostScore(int score, string region, Action successAction)
        {
            if (score > 0)
            {
                RegisterUnsavedCupScore(score);
            }
            
            //data is not loaded from the cloud yet, nothing to save
            if (!IsCloudSaveValidated)
            {
                return;
            }

            if (!UnsavedCupScores.Any())
            {
                return;
            }

            // PlayFab docs: The maximum allowed size of the FunctionParameter is 50 kb.
            List<CupPostScoreDTO> requestDTO = UnsavedCupScores
                .Select(x => new CupPostScoreDTO
                    {
                        Created = x.Key,
                        Score = x.Value,
                        Region = region
                    }
                )
                .Take(100).ToList();

            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_PostScore",
                FunctionParameter = requestDTO,
                GeneratePlayStreamEvent = false,
            }, (res =>
            {
                Debug.Log($"Cup_PostScoreResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result = JsonConvert.DeserializeObject<PlayFabFunctionResult<object>>(res.FunctionResult.ToString());

                if (result == null)
                {
                    Debug.LogError("Cup_PostScoreResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    Debug.LogError($"Cup_PostScoreResult: {result.ErrorMessage}");
                    return;
                }

                RegisterCupScoreSaved(requestDTO);
                
                successAction();
            }), ErrorAction);
        }

        public void Cup_GetScoreTable(Action<List<CupScoreDTO>> successAction, Action error = null)
        {
            if (!IsLoggedIntoCloud)
            {
                successAction?.Invoke(
                    new()
                    {
                        new CupScoreDTO
                        {
                            Name = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName,
                            IsMe = true
                        }
                    });
                return;
            }

            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_GetScoreTable",
                FunctionParameter = null,
                GeneratePlayStreamEvent = false,
            }, Cup_GetScoreTableResult(successAction, error), (errorCallback) =>
            {
                successAction?.Invoke(
                    new()
                    {
                        new CupScoreDTO
                        {
                            Name = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName,
                            IsMe = true
                        }
                    });
                error?.Invoke();
                ErrorAction(errorCallback);
            });
        }
        
        private Action<ExecuteFunctionResult> Cup_GetScoreTableResult(Action<List<CupScoreDTO>> successAction, Action error)
        {
            var success = successAction;
            return (res =>
            {
                Debug.Log($"Cup_GetScoreTableResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result =
                    JsonConvert.DeserializeObject<PlayFabFunctionResult<List<CupScoreDTO>>>(res.FunctionResult
                        .ToString());

                if (result == null)
                {
                    error?.Invoke();
                    Debug.LogError("Cup_GetScoreTableResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    successAction?.Invoke(
                        new()
                        {
                            new CupScoreDTO
                            {
                                Name = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles
                                    .CurrentProfileName,
                                IsMe = true
                            }
                        });
                    Debug.LogError($"Cup_GetScoreTableResult: {result.ErrorMessage}");
                    return;
                }

                if (result.Payload == null)
                {
                    successAction?.Invoke(
                        new()
                        {
                            new CupScoreDTO
                            {
                                Name = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles
                                    .CurrentProfileName,
                                IsMe = true
                            }
                        });
                    error?.Invoke();
                    Debug.LogError($"Cup_GetScoreTableResult: payload is empty");
                    return;
                }

                success?.Invoke(
                    result.Payload
                        .OrderByDescending(it => it.Score)
                        .ThenByDescending(it => it.IsMe)
                        .ToList()
                );
            });
        }
        

        public void Cup_GetTopScoreRegion(Action<List<CupScoreDTO>> successAction)
        {
            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_GetTopScoreRegion",
                FunctionParameter = null,
                GeneratePlayStreamEvent = false,
            }, Cup_GetTopScoreRegionResult(successAction), ErrorAction);
        }

        private Action<ExecuteFunctionResult> Cup_GetTopScoreRegionResult(Action<List<CupScoreDTO>> successAction)
        {
            var success = successAction;

            return (res =>
            {
                Debug.Log($"Cup_GetTopScoreRegionResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result = JsonConvert.DeserializeObject<PlayFabFunctionResult<List<CupScoreDTO>>>(res.FunctionResult.ToString());

                if (result == null)
                {
                    Debug.LogError("Cup_GetTopScoreRegionResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    Debug.LogError($"Cup_GetTopScoreRegionResult: {result.ErrorMessage}");
                    return;
                }

                if (result.Payload == null)
                {
                    Debug.LogError($"Cup_GetTopScoreRegionResult: payload is empty");
                    return;
                }

                success(result.Payload);
            });
        }

        public void Cup_GetTopScoreGlobal(Action<List<CupScoreDTO>> successAction)
        {
            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_GetTopScoreGlobal",
                FunctionParameter = null,
                GeneratePlayStreamEvent = false,
            }, Cup_GetTopScoreGlobalResult(successAction), ErrorAction);
        }
        

        private Action<ExecuteFunctionResult> Cup_GetTopScoreGlobalResult(Action<List<CupScoreDTO>> successAction)
        {
            var success = successAction;

            return (res =>
            {
                Debug.Log($"Cup_GetTopScoreGlobalResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result =
                    JsonConvert.DeserializeObject<PlayFabFunctionResult<List<CupScoreDTO>>>(res.FunctionResult
                        .ToString());

                if (result == null)
                {
                    Debug.LogError("Cup_GetTopScoreGlobalResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    Debug.LogError($"Cup_GetTopScoreGlobalResult: {result.ErrorMessage}");
                    return;
                }

                if (result.Payload == null)
                {
                    Debug.LogError($"Cup_GetTopScoreGlobalResult: payload is empty");
                    return;
                }

                success(result.Payload);
            });
        }
        
        public void Cup_GetCupInfo(Action<CupInfoDTO> successAction)
        {
            PlayFabCloudScriptAPI.ExecuteFunction(new ExecuteFunctionRequest()
            {
                FunctionName = "Cup_GetInfo",
                FunctionParameter = null,
                GeneratePlayStreamEvent = false,
            }, Cup_GetInfoResult(successAction), ErrorAction);
        }
        
        private Action<ExecuteFunctionResult> Cup_GetInfoResult(Action<CupInfoDTO> successAction)
        {
            var success = successAction;

            return (res =>
            {
                Debug.Log($"Cup_GetInfoResult [{res.FunctionName}] ({res.ExecutionTimeMilliseconds} ms)");

                var result = JsonConvert.DeserializeObject<PlayFabFunctionResult<CupInfoDTO>>(res.FunctionResult.ToString());

                if (result == null)
                {
                    Debug.LogError("Cup_GetInfoResult: Empty or invalid response");
                    return;
                }

                if (!result.Success)
                {
                    Debug.LogError($"Cup_GetInfoResult: {result.ErrorMessage}");
                    return;
                }

                if (result.Payload == null)
                {
                    Debug.LogError($"Cup_GetInfoResult: payload is empty");
                    return;
                }

                success(result.Payload);
            });
        }

        #endregion

        private void ErrorAction(PlayFabError err)
        {
            Debug.LogError(err.GenerateErrorReport());
        }
    }
}
