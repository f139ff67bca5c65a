/*
 * Mutable state shared by the after-level screens: coroutines keyed by cloud offer type, a cloud
 * click callback, flags for the extra star and double crystal popups, and the crystal reward with
 * its multiplier.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Data;
using UI.Window.LevelComplete.Data;

namespace Assets.Scripts.System.DataBase.Models.RunTimeData
{
	public class AfterLevelRunTimeData
	{
		/// <summary>
		/// readonly fixes only the dictionary reference; entries can still be added and removed.
		/// </summary>
		public readonly Dictionary<LevelCompleteOfferCloudType, global::System.Collections.IEnumerator> LevelCompleteCloudCoroutines = 
			new Dictionary<LevelCompleteOfferCloudType, global::System.Collections.IEnumerator>();
		
		public Action CloudOfferClicked;

		public bool IsExtraStarPopupClosed;
		public bool HasAcceptedExtraStar;

		public bool IsExtraCrystalPopupClosed;
		public bool HasAcceptedDoubleCrystalOffer;

		public float CurrentCrystalOfferMultiplier;
		
		public CloudOfferLevelType CloudOfferLevelType;
		
		public int CurrentCrystalReward;

		public bool IsOneShot;
	}
}
