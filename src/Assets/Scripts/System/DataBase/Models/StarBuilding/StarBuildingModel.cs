/*
 * Holder for one star-building item: its name, location, icon, blocker and deactivate names,
 * current stage, activation chapter, puzzles needed and per-level star counts. Every property is a
 * plain get/set over a backing field. Strings start empty and the star list starts as a new empty
 * list, so a fresh instance has no null members.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.StarBuilding
{
	public class StarBuildingModel
	{
		private int    m_activationChapter;
		private int    m_puzzlesForLevelup;
		public  string ItemName
		{
			get { return m_itemName; }
			set { m_itemName = value; }
		}

		public int ActivationChapter
		{
			get { return m_activationChapter; }
			set { m_activationChapter = value; }
		}

		public List<int> StarsForLevelUp
		{
			// The setter stores the caller's list itself and the getter returns it, so changes
			// made through either reference are shared.
			get { return m_starsForLevelup; }
			set { m_starsForLevelup = value; }
		}

		public int PuzzlesForLevelUp
		{
			get { return m_puzzlesForLevelup; }
			set { m_puzzlesForLevelup = value; }
		}

		public string BlockerName
		{
			get { return m_blockerName; }
			set { m_blockerName = value; }
		}

		public string DeactivateName
		{
			get { return m_deactivateName; }
			set { m_deactivateName = value; }
		}

		public string LocationName
		{
			get { return m_locationName; }
			set { m_locationName = value; }
		}

		public string IconType
		{
			// IconType reads and writes the icon-name field.
			get { return m_iconName; }
			set { m_iconName = value; }
		}

		public string CurrentStage
		{
			get { return m_currentStage; }
			set { m_currentStage = value; }
		}

		private string       m_itemName         = string.Empty;
		private List<int>    m_starsForLevelup  = new List<int>();
		private string       m_blockerName      = string.Empty;
		private string       m_deactivateName   = string.Empty;
		private string       m_locationName     = string.Empty;
		private string       m_iconName         = string.Empty;
		private string       m_currentStage     = string.Empty;
	}
}
