/*
 * Counts play time and app launches and persists both in PlayerPrefs. Start loads and bumps the
 * session count, loads the saved time, and records a start timestamp. Update adds frame time while
 * the app is not paused. The running total is written back on pause, disable and destroy.
 */
using UnityEngine;

public class GameTimeManager : MonoBehaviour
{
    readonly string TOTAL_GAME_TIME_KEY = "TotalGameTime";
    readonly string TOTAL_SESSIONS_COUNT_KEY = "TotalSessionsCount";

    private float m_totalGameTime;
    
    public float TotalGameTime => m_totalGameTime;

    private int m_totalSessionsCount;
    
    public int TotalSessionsCount => m_totalSessionsCount;

    private float m_sessionStartTime;

    private bool m_isGamePaused;
    
    void Start()
    {
        InitializeSessinsCount();
        InitializeGameTime();
        StartNewSession();
    }

    void InitializeSessinsCount()
    {
        // On the very first launch the count is stored as 0. Every later launch reads the saved
        // value and stores it plus one, so the third launch gives 2.
        if(PlayerPrefs.HasKey(TOTAL_SESSIONS_COUNT_KEY))
        {
            m_totalSessionsCount = PlayerPrefs.GetInt(TOTAL_SESSIONS_COUNT_KEY);
            m_totalSessionsCount++;
            PlayerPrefs.SetInt(TOTAL_SESSIONS_COUNT_KEY, m_totalSessionsCount);
        }
        else
        {
            m_totalSessionsCount = 0;
            PlayerPrefs.SetInt(TOTAL_SESSIONS_COUNT_KEY, m_totalSessionsCount);
        }
    }

    void InitializeGameTime()
    {
        if(PlayerPrefs.HasKey(TOTAL_GAME_TIME_KEY))
        { 
            m_totalGameTime = PlayerPrefs.GetFloat(TOTAL_GAME_TIME_KEY);
        }
    }
    
    void Update()
    {
        // Time.deltaTime is scaled by Time.timeScale, so slowed or frozen game time is counted the
        // same way.
        if (!m_isGamePaused)
            m_totalGameTime += Time.deltaTime;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            PauseGame();
        }
        else
        {
            ResumeGame();
        }
    }

    void PauseGame()
    {
        m_isGamePaused = true;
        // The total is saved on pause because a mobile app may be killed while paused without
        // another callback.
        PlayerPrefs.SetFloat(TOTAL_GAME_TIME_KEY, m_totalGameTime);
    }

    void ResumeGame()
    {
        m_isGamePaused = false;
        m_sessionStartTime = Time.realtimeSinceStartup;
    }
    
    void OnDisable()
    {
        PlayerPrefs.SetFloat(TOTAL_GAME_TIME_KEY, m_totalGameTime);
    }
    
    void OnDestroy()
    {
        PlayerPrefs.SetFloat(TOTAL_GAME_TIME_KEY, m_totalGameTime);
    }

    void StartNewSession()
    {
        m_sessionStartTime = Time.realtimeSinceStartup;
    }
}
