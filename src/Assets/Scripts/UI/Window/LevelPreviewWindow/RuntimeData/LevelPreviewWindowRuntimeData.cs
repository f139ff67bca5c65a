/*
 * Mutable state that the preview mediators read and write while the window is open. It keeps the
 * level as opened (OriginalLevelModel) beside the one currently shown (CurrentLevelModel).
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData
{
	public class LevelPreviewWindowRuntimeData : ILevelPreviewWindowRuntimeData
	{
		public Assets.Scripts.System.DataBase.Models.Level.LevelModel OriginalLevelModel { get; set; }
		public Assets.Scripts.System.DataBase.Models.Level.LevelModel CurrentLevelModel { get; set; }
		public int LevelNumber { get; set; }
		public LevelDataModel LevelDataModel { get; set; }
		
		/// <summary>
		/// Starts as an empty list, so readers need no null check unless something assigns null.
		/// </summary>
		public List<NonConsumableLevelBoostType> PreSelectedBoosters { get; set; } = new List<NonConsumableLevelBoostType>();
		public int BonusIndex { get; set; }
		public bool IsCupLevel { get; set; }
	}
}
