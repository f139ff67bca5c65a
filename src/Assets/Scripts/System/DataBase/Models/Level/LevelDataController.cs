/*
 * Holds the level list and difficulty settings read from XML, and passes most progress queries and
 * updates straight to a LevelProgres instance. At construction the level list comes either from
 * the built-in scenario file or, when the local-scenario flag is off, from a downloaded scenario
 * file with the built-in one as fallback. Difficulty settings follow the same split. Event
 * handlers and the two Reload methods repeat those reads, each time replacing the whole list
 * rather than merging into it.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Difficulty;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.CampaignConfig;
using Zenject;

namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class LevelDataController
	{
		/// <summary>
		/// Replaced by each scenario read. GetLevelModel searches it by LevelNumber, and
		/// GetLevelCount returns its size.
		/// </summary>
		private List<LevelModel>               m_levels           = new List<LevelModel>();
		private List<MatchThreeMarckUpModel>   m_matchesMarkup    = new List<MatchThreeMarckUpModel>();
		private MatchThreeBombExplosionMarkUpModel m_bombsMarkup     = new MatchThreeBombExplosionMarkUpModel();
		/// <summary>
		/// Replaced by each difficulty read. The DifficultyModel property returns whichever list is
		/// current, so a caller that kept an earlier reference still holds the old list.
		/// </summary>
		private List<DifficultyModel>              m_difficultyModel = new List<DifficultyModel>();
		/// <summary>
		/// Created in the constructor and given the database holder in InitializeLevelProgres. The
		/// progress getters and setters below forward to it.
		/// </summary>
		private LevelProgres                   m_levelProgres;
		private EventHolder                    m_eventHolder;
		private FileManager                    m_fileManager;
		private CampaignConfigManager          m_campaignConfigManager;
		private FeatureConfigManager           m_featureConfigManager;
		
		public MatchThreeBombExplosionMarkUpModel BombsMarkup => m_bombsMarkup;
		public List<DifficultyModel>              DifficultyModel => m_difficultyModel;
		
		[Inject]
		public LevelDataController(EventHolder eventHolder, FileManager fileManager, FeatureConfigManager featureConfigManager,
								   CampaignConfigManager campaignConfigManager)
		{
			// Dependencies are stored before InitSettings runs, because the scenario and
			// difficulty reads it triggers use the file, feature and campaign config managers.
			// Event handlers are attached only after that first load.
			m_levelProgres = new LevelProgres();
			m_fileManager = fileManager;
			m_eventHolder = eventHolder;
			m_featureConfigManager = featureConfigManager;
			m_campaignConfigManager = campaignConfigManager;
			InitSettings();
			m_eventHolder.OnLoadScenarioDoneEvent += LoadScenarioDone;
			m_eventHolder.OnLoadDifficultySettingsEvent += LoadDifficulyDone;
			m_eventHolder.OnReloadProgresEvent += ReloadProgress;
		}

		private void InitSettings()
		{
			// With the local flag set, only the built-in scenario is read. Otherwise the download
			// handler is reused directly, so a previously downloaded scenario wins when its file
			// exists.
			if (ApplicationContainer.Instance.IsLocalScenario)
			{
				m_levels = m_fileManager.ReadXMLLevelModel(m_featureConfigManager.GetFileXmlPath("scenario"));
			}
			else
			{
				LoadScenarioDone(NetworkFTPStatus.error);
			}
			if (ApplicationContainer.Instance.IsLocalDifficultySettings)
			{
				// The local difficulty read takes its file name from a global constant rather than
				// from the feature config path.
				m_difficultyModel = m_fileManager.ReadXMLDifficultySettings(ApplicationContainer.Instance.GlobalConst.NAME_XML_DOC_DIFFICULTY_SETTING_IN_BUILD);
			}
			else
			{
				LoadDifficulyDone(NetworkFTPStatus.error);
			}
		}

		public void InitializeLevelProgres(DataBaseHolder dataBaseHolder)
		{
			// The database holder is handed over first. The scenario is then re-read: a local read
			// raises OnReReadXML, while the remote path reads the downloaded-or-built-in file and
			// then asks the file manager to check the version and load the scenario.
			m_levelProgres.InitializeLevelProgres(dataBaseHolder);
			if (ApplicationContainer.Instance.IsLocalScenario)
			{
				m_levels = m_fileManager.ReadXMLLevelModel(m_featureConfigManager.GetFileXmlPath("scenario"));
				ApplicationContainer.Instance.EventHolder.OnReReadXML();
			}
			else
			{
				LoadScenarioDone(NetworkFTPStatus.error);
				m_fileManager.CheckVersion();
				m_fileManager.LoadScenario();
			}

			ApplicationContainer.Instance.EventHolder.OnLoadScenarioDoneEvent += LoadScenarioDone;
			ApplicationContainer.Instance.EventHolder.OnReloadProgresEvent    += ReloadProgress;
		}

		public void SetScore(int level, float score)
		{
			m_levelProgres.SetScore(level, score);
		}

		public int GetCurrentMapIndex()
		{
			return m_levelProgres.CurrentMap;
		}

		public LevelCompleteData GetLCData(int index)
		{
			return m_levelProgres.GetLevelCompleteData(index);
		}

		public void SetLCData(LevelCompleteData lc, int index)
		{
			m_levelProgres.SetLevelCompleteData(lc, index);
		}

		public int GetCurrentPuzzleIndex()
		{
			return m_levelProgres.CurrentPuzzle;
		}

		public int GetStarCount()
		{
			return m_levelProgres.StarCount;
		}

		public void SetStarCount(int starcount)
		{
			m_levelProgres.SetStars(starcount);
		}

		public float GetScore(int level)
		{
			return m_levelProgres.GetScore(level);
		}

		public int GetLevelCountComplete()
		{
			return m_levelProgres.GetLevelCountComplite();
		}

		public int GetLevelCountCompleteByChapter(int chapter)
		{
			return m_levelProgres.GetLevelCountCompliteByChapter(chapter);
		}

		public int GetCrownsCountByChapter(int chapterIndex)
		{
			return m_levelProgres.GetCrownCountByChapter(chapterIndex);
		}

		public LevelModel GetLevelModel(int levelNumber)
		{
			// Matches on LevelNumber rather than on list position. List.Find returns null when no
			// level has that number.
			return m_levels.Find((LevelModel item) => item.LevelNumber == levelNumber);
		}

		public void Initialize()
		{

		}
		
		private void ReloadProgress()
		{

		}

		public void SetPuzzleAsComplete(int chapter)
		{
			// Marks the chapter's puzzle as assembled by storing 1 under a key built from the
			// constant and the chapter.
			ApplicationContainer.Instance.DataBaseHolder.GameState
				.SetState(ApplicationContainer.Instance.GlobalConst.PUZZLE_ASSEMBLY_COMPLETE + chapter, 1);
			// The next puzzle index is clamped to the current season's last chapter. For example,
			// with a last chapter of 4, completing chapter 4 gives Clamp(5, 0, 4) = 4, so the
			// index never runs past the season.
			m_levelProgres.SetPuzzleIndex(UnityEngine.Mathf.Clamp(chapter + 1, 0, ApplicationContainer.Instance.GlobalConst.LAST_CHAPTER[ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason]));
		}

		public void LoadPazzleIndex()
		{
			m_levelProgres.LoadpazzleIndex();
		}

		public int GetVisibleLevelNumber(int number)
		{
			// Converts a zero-based level number to the one shown to players, so 0 becomes 1.
			return number + 1;
		}

		public int GetChapterByLevelNumber(int number)
		{
			// Uses integer division. For example, with 20 levels per chapter, level 45 gives
			// chapter 2. A per-chapter count of zero would throw DivideByZeroException.
			return number / ApplicationContainer.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
		}

		public int GetLevelCount()
		{
			return m_levels.Count;
		}

		public int GetLoseCount(int level)
		{
			return m_levelProgres.GetLoseCount(level);
		}

		public void SetLoseCount(int level, int value)
		{
			m_levelProgres.SetLoseCount(level, value);
		}

		private void LoadScenarioDone(NetworkFTPStatus status)
		{
			// The scenario name comes from the campaign config, and the path is requested with the
			// second argument set to true; that path is the one checked for an existing file.
			string _scenarioName = m_campaignConfigManager.GetScenarioName();
			string _downloadScenarioPath = m_featureConfigManager.GetFileXmlPath(_scenarioName, true);
            
			if (File.Exists(_downloadScenarioPath))
			{
				try
				{
					m_levels = m_fileManager.ReadXMLLevelModel(_downloadScenarioPath);
				}
				catch
				{
					// A scenario file that fails to parse is deleted, so later loads go straight
					// to the built-in scenario, and this call falls back to it at once.
					File.Delete(_downloadScenarioPath);
					m_levels = m_fileManager.ReadXMLLevelModel(m_featureConfigManager.GetFileXmlPath("scenario"));
				}
			}
			else
			{
				m_levels = m_fileManager.ReadXMLLevelModel(m_featureConfigManager.GetFileXmlPath("scenario"));
			}
		}

		/// <summary>
		/// Makes the same file choice as LoadScenarioDone, then records in the session data the
		/// scenario version reported by the file manager.
		/// </summary>
		public void ReloadScenario()
		{
			string _scenarioName = m_campaignConfigManager.GetScenarioName();
			string _downloadScenarioPath = m_featureConfigManager.GetFileXmlPath(_scenarioName, true);
			
			if (File.Exists(_downloadScenarioPath))
			{
				try
				{
					m_levels = m_fileManager.ReadXMLLevelModel(_downloadScenarioPath);
				}
				catch
				{
					File.Delete(_downloadScenarioPath);
					m_levels = m_fileManager.ReadXMLLevelModel(m_featureConfigManager.GetFileXmlPath("scenario"));
				}
			}
			else
			{
				m_levels = m_fileManager.ReadXMLLevelModel(m_featureConfigManager.GetFileXmlPath("scenario"));
			}
			ApplicationContainer.Instance.DataBaseHolder.SessionData.ScenarioVersion = ApplicationContainer.Instance.FileManager.GetVersionScenario();
		}
		public void ReloadDifficulty()
		{
			// Re-reads the difficulty settings by reusing the handler for a finished difficulty
			// download.
			LoadDifficulyDone(NetworkFTPStatus.complete);
		}

		private void LoadDifficulyDone(NetworkFTPStatus status)
		{
			// The difficulty path is requested without the second argument used for the downloaded
			// scenario.
			string _downloadFilePath = m_featureConfigManager.GetFileXmlPath("difficulty_settings");
            
			if (File.Exists(_downloadFilePath))
			{
				try
				{
					m_difficultyModel = m_fileManager.ReadXMLDifficultySettings(_downloadFilePath);
				}
				catch
				{
					File.Delete(_downloadFilePath);
					m_difficultyModel = m_fileManager.ReadXMLDifficultySettings(m_featureConfigManager.GetFileXmlPath("difficulty_settings"));
				}
			}
			else
			{
				m_difficultyModel = m_fileManager.ReadXMLDifficultySettings(m_featureConfigManager.GetFileXmlPath("difficulty_settings"));
			}
		}

		public int GetPlaysCount()
		{
			// The plays count is kept in LevelProgres; this method and the two below only forward
			// to it.
			return m_levelProgres.PlaysCount;
		}

		public void IncreasePlaysCount()
		{
			m_levelProgres.IncreasePlaysCount();
		}

		public void DecreasePlaysCount()
		{
			m_levelProgres.DecreasePlaysCount();
		}
	}
}
