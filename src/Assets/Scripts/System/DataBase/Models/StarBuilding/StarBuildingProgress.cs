/*
 * Loads every star-building model from an XML file when constructed, grouped under string keys.
 * Each item's progress is stored as an integer in the game state, under a key built from its
 * location and item names.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;
using Zenject;

namespace Assets.Scripts.System.DataBase.Models.StarBuilding
{
	public class StarBuildingProgress
	{
		private Dictionary<string, List<StarBuildingModel>> m_starBuildingModels;
		private FileManager m_fileManager;
		
		public Dictionary<string, List<StarBuildingModel>> StarBuildingModels => m_starBuildingModels;

		[Inject]
		public StarBuildingProgress(FileManager fileManager)
		{
			m_fileManager = fileManager;
			m_starBuildingModels = m_fileManager.ReadXMLStarBuildingModels(ApplicationContainer.Instance.GlobalConst.NAME_XML_STARBUILDING);
		}

		public int GetItemProgress(string locationName, string itemName)
		{
			// The key joins location and item with an underscore; for example, location "Park" and
			// item "Fountain" give "Park_Fountain". 0 is passed as the default value.
			return ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(locationName + "_" + itemName, 0);
		}

		public void SaveItemProgress(string locationName, string itemName, int value)
		{
			// Uses the same underscore key as GetItemProgress, so a value saved here is what that
			// method reads back.
			ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(locationName + "_" + itemName, value);
		}
	}
}
