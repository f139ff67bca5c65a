/*
 * Holds one level's result: score, place, stars, previous stars, season, time left and a free-star
 * ad flag. One constructor loads these from the saved level state. The other takes a fresh result
 * and writes it to that state when it improves on or differs from what is saved. Try count is read
 * and incremented directly on the saved state.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;

public class LevelCompleteData
{
   private int m_levelNumber = -1;
   private float m_levelScore = -1;
   private int m_levelPlace = -1;
   private int m_levelStars;
   private int m_previousLevelStars;
   private int m_season = 1;
   private float m_timeLeft = -1;
   private int m_hasAcceptedFreeStarADS;

   private LevelState _level;

   /// <summary>
   /// The level state is looked up lazily by m_levelNumber on first access and cached. The number
   /// must therefore be set before Level is first touched, which both constructors do.
   /// </summary>
   protected LevelState Level => _level ?? (_level = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Level(m_levelNumber));

   public LevelCompleteData(int levelNumber)
   {
      // This constructor looks up state at levelNumber - 1, so 5 reads entry 4. The other
      // constructor uses the number as given.
      m_levelNumber = levelNumber - 1;
      
      m_levelPlace = (int) Level.Place;
      m_levelScore = (float) Level.Score;
      m_levelStars = (int) Level.Stars;
      m_previousLevelStars = (int) Level.PreviousStars;
      m_season = (int) Level.Season;
      m_timeLeft = (float) Level.TimeLeft;
      m_hasAcceptedFreeStarADS = (int) Level.HasAcceptedFreeStarADS;
   }
      
   public LevelCompleteData(int levelNumber, float levelScore, int levelPlace, int levelStars, int previousLevelStars, float time, int hasAcceptedFreeStarADS)
   {
      m_levelNumber = levelNumber;
      m_levelScore = levelScore;
      m_levelPlace = levelPlace;
      m_levelStars = levelStars;
      m_previousLevelStars = previousLevelStars;
      m_season = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason;
      m_timeLeft = time;
      m_hasAcceptedFreeStarADS = hasAcceptedFreeStarADS;
      
      // A fresh result is written immediately on construction.
      Serialize();
   }

   private void Serialize()
   {
      // Writes when no score is saved yet, when the score or stars are higher, or when the ad flag
      // changed. Example: saved 900 points and 2 stars, new 800 points and 3 stars, so all fields
      // are written, including the lower score of 800.
      if (!Level.Score.HasValue || 
          (m_levelScore > (float) Level.Score || m_levelStars > (int) Level.Stars || (int)Level.HasAcceptedFreeStarADS != m_hasAcceptedFreeStarADS))
      {
         Level.Place.Set(m_levelPlace);
         Level.Score.Set(m_levelScore);
         Level.Stars.Set(m_levelStars);
         Level.PreviousStars.Set(m_previousLevelStars);
         Level.Season.Set(m_season);
         Level.TimeLeft.Set(m_timeLeft);
         Level.HasAcceptedFreeStarADS.Set(m_hasAcceptedFreeStarADS);
      }
   }

   #region Getters

   public float GetScore()
   {
      return m_levelScore;
   }
   
   public int GetStarsCount()
   {
      return m_levelStars;
   }
   
   public int GetPreviousStarsCount()
   {
      return m_previousLevelStars;
   }
   
   public void SetPreviousStarsCount()
   {
      // Previous stars are raised to the current count only when the current count is at least as
      // high. This changes only this object, not the saved state.
      if (m_levelStars >= m_previousLevelStars)
      {
         m_previousLevelStars = m_levelStars;
      }
   }

   public int GetPlace()
   {
      return m_levelPlace;
   }

   public int GetSeason()
   {
      return m_season;
   }

   public int GetTryCount()
   {
      return (int) Level.TryCount;
   }

   public void IncreaseTryCount()
   {
      // Increments the saved counter directly, whichever constructor was used.
      Level.TryCount.Set((int) Level.TryCount + 1);
   }
   
   public float GetTimeLeft()
   {
      return m_timeLeft;
   }

   public int GetHasAcceptedFreeStarADS()
   {
      return m_hasAcceptedFreeStarADS;
   }
   
   public int SetHasAcceptedFreeStarADS(int value)
   {
      // Returns the assigned value. The change stays in this object until something writes it.
      return m_hasAcceptedFreeStarADS = value;
   }

   #endregion

}
