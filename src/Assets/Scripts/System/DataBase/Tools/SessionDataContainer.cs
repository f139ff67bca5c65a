/*
 * Holds flags and counters for the current session, shared by reference with the objects given
 * this container, such as the local leaderboard that reads CurrentSeason. Most members are plain
 * auto-properties that start over with each new instance. CurrentSeason and
 * LastCompletedLevelNumber also write through to the persistent GameState.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
	public class SessionDataContainer
	{
		public string ScenarioVersion { get; set; } = "0.0.1";
		public bool IsShownGoToSBScene { get; set; } = false;
		public int IndexEnterToStarbuilding { get; set; }
		public bool LoadFromPazzle { get; set; }
		public bool LoadFromLevel { get; set; }
		public bool PlayedAnyLevel { get; set; }
		public bool IsShowWindow { get; set; }
		public bool IsShowPopUpWindow { get; set; }
		public bool IsShowSceneTutorialWindow { get; set; }
		public int CurrentMapChapter { get; set; } = -1;
		public bool NeedToShowExclusiveOffer { get; set; } = true;
		public bool IsShowSpecialEvent { get; set; } = true;

		private int m_currentSeason;
		/// <summary>
		/// The getter returns only the in-memory value, which is 0 until set. Setting 2 or 3
		/// records that season's first-enter flag once, only when its key is absent. The stored
		/// current season is one less than the value, so setting 3 stores 2.
		/// </summary>
		public int CurrentSeason
		{
			get
			{
				return m_currentSeason;
			}
			set
			{
				if (value == 2 && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.SEASON_02_FIRST_ENTER))
				{
					Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.SEASON_02_FIRST_ENTER, 1);
				}

				if (value == 3 && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.SEASON_03_FIRST_ENTER))
				{
					Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.SEASON_03_FIRST_ENTER, 1);
				}

				m_currentSeason = value;
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.CURRENT_SEASON, value - 1);
			}
		}

		private int m_lastCompletedLevelNumber;
		public int LastCompletedLevelNumber
		{
			get
			{
				// Loads lazily from GameState while the cached value is 0 and the key exists, so a
				// level number that really is 0 is re-read on every access; the setter writes both
				// cache and GameState.
				if (m_lastCompletedLevelNumber == 0 && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_COMPLETED_LEVEL_INDEX))
				{
					m_lastCompletedLevelNumber = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_COMPLETED_LEVEL_INDEX, 0);
				}

				return m_lastCompletedLevelNumber;
			}
			set
			{
				m_lastCompletedLevelNumber = value;
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_COMPLETED_LEVEL_INDEX, value);
			}
		}

		public bool ISeeClaud { get; set; }
		public bool IsStartAfterLevel { get; set; }
		public bool IsInterstitialProhibited { get; set; }
		public bool IsAutorisateInGoogle { get; set; } = true;
		public int MinimumStarsNeededToBuildSB { get; set; }
	}
}
