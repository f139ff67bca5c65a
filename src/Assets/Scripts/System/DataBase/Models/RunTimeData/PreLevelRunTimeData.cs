/*
 * Mutable state for the pre-level flow: the chosen level number and model, callbacks for level
 * start and window close, and booster count and second-offer flags.
 */
using System;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.System.DataBase.Models.RunTimeData
{
	public class PreLevelRunTimeData
	{
		public int            LevelNumber { get; set; }
		public LevelModel     LevelModel { get; set; }
		public Action         OnLevelStartAction { get; set; }
		
		public bool HasDeclinedSecondOffer;
		public int  TotalPreLevelBoostersTypeCount;
		
		public Action OnWindowCloseAction;
	}
}
