/*
 * Flat record of feature switches, level thresholds, cooldowns, charge counts and multipliers for
 * events, popup priority, ad placements, boosters, offers and the royal club. It has no logic. Its
 * fields are public so other code or a serializer can fill them. Fields without an initializer
 * start at false, 0 or null, and those with one keep that default unless it is overwritten.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine.Serialization;

namespace Assets.Scripts.System.DataBase.Models.FeatureConfig
{
	public class FeatureConfigModel
	{
		public string ConfigName;
		
		// Events
		public bool EventBagsEnabled;
		public bool EventFlowersEnabled;

		// Popup priority controller
		public int SafeLevelNumber;
		public bool AlternativeSafeViewEnabled;
		public int MaxPopupCount;
		/// <summary>
		/// Defaults to 5 when it is not overwritten.
		/// </summary>
		public int InterstitialThresholdPrice = 5;
		public int TotalPopupCount;
		public int InitialPopupPriorityMaxLevel;
		public bool EnableAdvancedPopupPriorityAlgorithms;
		/// <summary>
		/// Defaults to true, so popups stay allowed when ads have not loaded unless this is turned
		/// off.
		/// </summary>
		public bool EnablePopupsIfAdsNotLoaded = true;
		public bool EnablePopupRespawn;

		// Pre-level Booster Ad Monetization
		public bool IsPreLevelBoosterAdsMonetizationActive;
		public int StartLevelIndexForPreLevelBoosterAd;
		public float PreLevelBoosterAdCooldown;
		public bool PreLevelBoosterAdAvailableForPayingUsers;
		public bool PreLevelBoosterAdAvailableForCommercialLevel;

		// In-Level Booster Ad Monetization
		public bool IsLevelBoosterAdsMonetizationActive;
		public int StartLevelIndexForLevelBoosterAd;
		public float GameTimeAdCooldownInSeconds;
		public float LevelAdClipRechargeDuration;
		public int BoostRewardCountPerAd;
		public bool LevelBoosterAdAvailableForPayingUsers;
		/// <summary>
		/// Starts as an empty list rather than null, so it can be read before anything is assigned.
		/// </summary>
		public List<ConsumableLevelBoostType> BoostersAvailableForAdWatch = new List<ConsumableLevelBoostType>();

		// Double Crystal Ad Monetization
		public bool IsDoubleCrystalAdOfferActive;
		public bool IsDoubleCrystalAdOfferAvailableOnAllLevels;
		public bool IsDoubleCrystalAdOfferAvailableForPayingUsers;
		public int DoubleCrystalAdOfferStartLevel;
		public int DoubleCrystalAdNonCommercialMultiplier;
		public int DoubleCrystalAdCommercialMultiplier;

		// Cloud offers
		public bool IsCrystalCloudOfferWithSpinActive;

		// Booster Settings Experiment
		public bool IsBoosterSettingsExperimentActive;
		public float PocketWatchAddTimeValue;
		public float TimeFreezeDurationValue;
		public int StartWildCardCount;
		public int MagnetPairCountValue;

		public bool IsLoseLevelSecondChanceOptionOverriden;
		public int AdTimeCharges;

		public bool EnableAdPlacementsForPayingUsers;
		public int InterstitialAfterLevel;
		public bool InterstitialCooldownEnabled;
		public int InterstitialCooldownSeconds;
		public bool InterstitialProhibitingFlagEnabled;
		public bool IsInterstitialEnabled;

		public bool EnableFreeCrystals;
		public bool EnableCrystalPopupAfterTutorial;
		
		//crystals widget
		public float CrystalPopupCooldown;
		public float CrystalPopupCooldownRoyalClub;
		public int CrystalPopupLevelNumber;
		public bool EnableCrystalPopupAfterFirstCooldown;

		//Whil of fortune widget
		public bool IsEnableWhealOfFortune;
		public float CuldaunADSWoF;
		public bool EnableWOFPopup;
   
		//ADS Boost level configuration
		public bool IsEnableADSBoost;
		/// <summary>
		/// Starts at -1, unlike the other start-level fields, which start at 0.
		/// </summary>
		public int ADSBoostStartLevel = -1;
		public int HintBoostRewardCount;
		public int LineHintBoostRewardCount;

		//Stars ADS WOF
		public bool IsEnableStarAds;
		public int StarsADSStartLevel;
		public int CodeVersion;
		/// <summary>
		/// Defaults to the string 0.0.1 when it is not supplied.
		/// </summary>
		public string BuildVersion  = "0.0.1";
		/// <summary>
		/// Defaults to true, while the other royal club switches start false.
		/// </summary>
		public bool RoyalClubOfferAvailable = true;
		public bool IsEnableAdsLevelBoostPlacment;
		
		public bool IsLevelLooseAdPlacementActive;
		public int DefaultLogicStartLevelIndex;
		public int DefaultLogicPlacementsCount;
		/// <summary>
		/// Defaults to 3 charges.
		/// </summary>
		public int EnergyAdCharges = 3;
		public bool IsEvolvedLogicEnabled;
		public int EvolvedLogicStartLevelIndex;
		public int EvolvedLogicPlacementsCount;

		//Gamerule
		public int AdditionalTimeRewardInSecondsValue;

		//Win popup reward
		public int SecondRewardCountValue;
		public int ThirdRewardCountValue;

		//RoyalClubOffer
		public bool RoyalClubBigOfferAvailable;
		public int RoyalClubOfferDurationMins;
		public bool RoyalClubExpensiveSubscription;
		public bool RoyalClubNewOfferEnabled;

		//BeginnerOffer
		public int BeginnerOfferLevelNumber;
		public bool IsBeginnerOfferAlternativeEnabled;
		public bool IsNewBeginnerOfferIconEnabled;

		//Personal offers
		public int PersonalOfferStartAfterLevel = 1;
        public bool PersonalOfferEnableDegradation;

		//Flash personal offer

        public bool FPOIsOfferEnabled;

        public int FPOCooldownTime;
        /// <summary>
        /// Both multipliers default to 1 rather than 0.
        /// </summary>
        public int FPOBoostersMultiplier = 1;
        public int FPOCrystalsMultiplier = 1;

        public int FPOStartAfterLevel = 3;
        /// <summary>
        /// Empty list by default, like DROChances below.
        /// </summary>
        public List<int> FPOOfferTimes = new List<int>();
        
        //Weekend offer
        public bool WFOIsEnabled = true;
        public int WFOStartAfterLevel = 2;
        /// <summary>
        /// 1440 minutes is 24 hours, and SOTimeMins and SORespawnMins use the same default.
        /// </summary>
        public int WFOTimeMins = 1440;
        
        //Daily reward offer
        public bool DROIsEnabled = true;
        public List<float> DROChances = new List<float>();
        
        //Sale booster offer
        public int CupsStartAfterLevel = 432;
        
        /// <summary>
        /// SPO, SO, WFO and DRO switches all default to true, unlike most flags in this record.
        /// </summary>
        public bool SPOIsEnabled = true;
        public int SPOStartAfterLevel = 3;
        
        public bool SOIsEnabled = true;
        public int SOStartAfterLevel = 4;
        public int SOTimeMins = 1440;
        public int SORespawnMins = 1440;


		public bool IsSbDoubleRewardCloudActive;
		public int SbDoubleRewardMultiplier;

        public bool HasTipAnyPurchaseDisableInter;
        public bool SubscriptionOfferIsEnabled;
    }
}
