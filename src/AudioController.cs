/*
 * Plays music, one-off sounds and looping ambients for the scene object it sits on. Music uses the
 * single serialized AudioSource: switching tracks fades the current one out over 2 seconds, then
 * starts the new clip with a 2-second fade-in, resuming tracks listed in m_cachedTrackToTime at
 * their saved position. The running fade coroutines and their completion actions are held in
 * fields so EndCurrentFadeRoutine can stop them and run their actions at once, before any new
 * music command acts. Sounds and ambients each get a new child GameObject with its own
 * AudioSource; sounds remove themselves after their clip length, ambients loop until stopped.
 * Losing application focus pauses everything through Mute, and regaining it restores playback
 * through Unmute.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Sound sources; an entry leaves through UnloadSoundSource after its clip length, or through
    /// StopSound.
    /// </summary>
    private List<AudioSource> m_soundsSource = new List<AudioSource>();
    /// <summary>
    /// Looping ambient sources; an entry leaves only through StopAmbient or StopAllAmbients.
    /// </summary>
    private List<AudioSource> m_ambientsSource = new List<AudioSource>();
    /// <summary>
    /// Clip names of playing sounds and ambients together; PlaySound does not check it, so a name
    /// can appear more than once, and each Remove drops one occurrence.
    /// </summary>
    private List<string> m_playingSoundsList = new List<string>();
    private string m_previousLevelMusicTrackName = String.Empty;
    /// <summary>
    /// Seconds before a track's end; a position inside that tail is saved or read as 0. Example: on
    /// a 180-second track, 175 s gives 0 and 100 s gives 100.
    /// </summary>
    private const float MUSIC_END_DURATION_OFFSET = 10;

    //sounds
    [Header("Audio Clips")]
    [SerializeField] private AudioClip m_onClick;
    [SerializeField] private AudioClip m_onEnter;
    [SerializeField] private AudioClip m_purchaseSound;
    [SerializeField] private AudioSource m_musikSource;
    /// <summary>
    /// Passed to PlaySound(string), so it names a clip under SOUNDS_PATH in Resources.
    /// </summary>
    private string m_coreloopClickSound => Singleton<ApplicationContainer>.Instance.GlobalConst.CORELOOP_SOUND;

    private bool m_isMusicPaused;
    private bool m_musicIsPlayed;
    /// <summary>
    /// Track name to resume time; only names added in InitializeTracksToCacheTime ever get a saved
    /// position.
    /// </summary>
    private Dictionary<string, float> m_cachedTrackToTime;
    private bool m_isMuted;
    /// <summary>
    /// Non-null while a fade-out runs; ResumeMusic and EndCurrentFadeRoutine test it, and it is
    /// cleared when the fade ends.
    /// </summary>
    private Coroutine m_musicFadeOutRoutine;
    /// <summary>
    /// Runs when the fade-out ends, or early through EndCurrentFadeRoutine; PlayMusic stores the
    /// switch to the next clip here.
    /// </summary>
    private Action m_musicFadeOutAction;
    private Coroutine m_musicFadeInRoutine;
    private Action m_musicFadeInAction;

    private void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Calling it again replaces both source lists and resets every saved track position to 0.
        m_soundsSource = new List<AudioSource>();
        m_ambientsSource = new List<AudioSource>();
        InitializeTracksToCacheTime();
    }

    private void InitializeTracksToCacheTime()
    {
        m_cachedTrackToTime = new Dictionary<string, float>
        {
            {MusicTrackList.map.ToString(), 0},
        };
    }

    public void OnButtonClickSound()
    {
        PlaySound(m_onClick);
    }

    public void OnButtonEnterSound()
    {
        PlaySound(m_onEnter);
    }

    public void OnPurchaseSound()
    {
        PlaySound(m_purchaseSound);
    }

    public void OnCoreLoopSound()
    {
        PlaySound(m_coreloopClickSound);
    }

    //music
    public void PlayMusic(string musicName)
    {
        // The clip is loaded from MUSIC_PATH plus the name.
        PlayMusic(Resources.Load<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.MUSIC_PATH + musicName));
    }

    public void PlayMusic(AudioClip clip)
    {
        // Any pending fade action, such as a queued switch to another clip, runs first, so the
        // comparison below sees the clip actually assigned.
        EndCurrentFadeRoutine();

        // The same clip only restarts if stopped; if it is already playing nothing changes.
        if (m_musikSource.clip == clip)
        {
            if (!m_musikSource.isPlaying)
            {
                m_musicIsPlayed = true;
                m_musikSource.Play();
                FadeIn(m_musikSource, 2);
            }
        }
        else if (m_musikSource.isPlaying)
        {
            // The position is saved before the fade-out, so it is the point where the switch was
            // asked for.
            CachePreviousTrack();

            FadeOut(m_musikSource, 2, () => PlayNewMusicClip(clip));
        }
        else
        {
            PlayNewMusicClip(clip);
        }
    }

    private void CachePreviousTrack()
    {
        if (m_cachedTrackToTime.ContainsKey(m_musikSource.clip.name))
        {
            float cachedTime = 0;

            if (m_musikSource.time < m_musikSource.clip.length - MUSIC_END_DURATION_OFFSET)
                cachedTime = m_musikSource.time;

            m_cachedTrackToTime[m_musikSource.clip.name] = cachedTime;
        }
    }

    private float GetTrackStartTime(AudioClip track)
    {
        if (!m_cachedTrackToTime.ContainsKey(track.name))
            return 0;

        float savedTime = m_cachedTrackToTime[track.name];

        if (savedTime >= track.length - MUSIC_END_DURATION_OFFSET)
            return 0;

        return savedTime;
    }

    private void PlayNewMusicClip(AudioClip clip)
    {
        m_musikSource.clip = clip;
        m_musikSource.volume = 0;
        FadeIn(m_musikSource, 2);
        // The position is set after Play; it is reset to 0 first and then moved to the saved time
        // of the clip, or left at 0.
        m_musikSource.Play();
        m_musikSource.time = 0;

        float startTime = GetTrackStartTime(clip);
        m_musikSource.time = startTime;
        m_musicIsPlayed = true;
    }

    public void PlayRandomMusic()
    {
        var musicList = Resources.LoadAll<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.MUSIC_PATH);
        // Random.Range with ints excludes the upper bound, so any clip can be picked; a folder
        // with no clips leaves no index to pick.
        PlayMusic(musicList[UnityEngine.Random.Range(0, musicList.Length)]);
    }

    public void PlaySelectedRandomLevelMusic(List<string> selectedTracks)
    {
        // Example: with previous track "A", a list of A, B and C picks B or C, while a list
        // holding only A picks A again.
        if (!string.IsNullOrEmpty(m_previousLevelMusicTrackName) && selectedTracks.Count > 1)
        {
            // The previous track is removed from a copy, so the caller's list keeps its tracks; a
            // list of one track keeps it.
            selectedTracks = new List<string>(selectedTracks);
            selectedTracks.Remove(m_previousLevelMusicTrackName);
        }

        var trackName = selectedTracks[UnityEngine.Random.Range(0, selectedTracks.Count)];
        m_previousLevelMusicTrackName = trackName;
        var track = Resources.Load<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.MUSIC_PATH + trackName);
        PlayMusic(track);
    }

    /// <summary>
    /// Shares m_previousLevelMusicTrackName with PlaySelectedRandomLevelMusic, so the repeat check
    /// spans calls to both.
    /// </summary>
    public void PlaySelectedRandomMusic(List<string> selectedTracks)
    {
        if (!string.IsNullOrEmpty(m_previousLevelMusicTrackName) && selectedTracks.Count > 1)
        {
            selectedTracks = new List<string>(selectedTracks);
            selectedTracks.Remove(m_previousLevelMusicTrackName);
        }

        var trackName = selectedTracks[UnityEngine.Random.Range(0, selectedTracks.Count)];
        m_previousLevelMusicTrackName = trackName;
        var track = Resources.Load<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.MUSIC_PATH + trackName);
        PlayMusic(track);
    }

    public void StopMusic()
    {
        EndCurrentFadeRoutine();

        if (m_musikSource.isPlaying)
        {
            CachePreviousTrack();

            FadeOut(m_musikSource, 2, () => { m_musikSource.Stop(); });

            // Set at once, while the source keeps playing through the 2-second fade until Stop
            // runs.
            m_musicIsPlayed = false;
        }
    }

    public void ResumeMusic()
    {
        if (m_musikSource.clip != null)
        {
            // A fade-out that still runs would stop the resumed music, or change its track, when it
            // ends; it is ended first.
            if (m_musicFadeOutRoutine != null)
            {
                EndCurrentFadeRoutine();
            }

            m_musikSource.Play();

            // Fades in after a stop, or after a mute left the volume near 0; otherwise it plays at
            // the current volume.
            if (!m_musicIsPlayed || m_musikSource.volume < 0.01)
            {
                FadeIn(m_musikSource, 2);
            }

            m_musicIsPlayed = true;
        }
    }

    public void PlaySound(string soundName)
    {
        PlaySound(Resources.Load<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.SOUNDS_PATH + soundName));
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            // Each call makes a new child named after the clip; StopSound finds the first source
            // with that name.
            var go = new GameObject();
            go.transform.parent = this.transform;
            go.name = clip.name;

            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.SoundVolume;
            source.Play();
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the source is not
            // removed until time runs again.
            StartCoroutine(UnloadSoundSource(source, source.clip.length));
            m_soundsSource.Add(source);
            m_playingSoundsList.Add(go.name);

        }
        else
        {
            Debug.Log("Sound not found");
        }

    }

    public void PlaySoundOneShot(string soundName)
    {
        PlaySoundOneShot(Resources.Load<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.SOUNDS_PATH + soundName));
    }

    public void PlaySoundOneShot(AudioClip clip)
    {
        if (clip != null)
        {
            var go = new GameObject();
            go.transform.parent = this.transform;
            go.name = clip.name;

            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.SoundVolume;
            source.PlayOneShot(clip);
            // The source's own clip stays unplayed; only the one-shot plays, and the source is
            // removed after the clip length like PlaySound's.
            StartCoroutine(UnloadSoundSource(source, source.clip.length));
            m_soundsSource.Add(source);
            m_playingSoundsList.Add(go.name);
        }
    }

    public void PlayAmbient(string soundName)
    {
        PlayAmbient(Resources.Load<AudioClip>(Singleton<ApplicationContainer>.Instance.GlobalConst.SOUNDS_PATH + soundName));
    }

    public void PlayAmbient(AudioClip clip)
    {
        // The name check covers sounds as well, so a sound of the same name playing at the moment
        // also blocks the ambient.
        if (clip != null && !m_playingSoundsList.Contains(clip.name))
        {
            var go = new GameObject();
            go.transform.parent = this.transform;
            go.name = clip.name;

            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.SoundVolume;
            source.loop = true;
            source.Play();
            m_ambientsSource.Add(source);
            m_playingSoundsList.Add(go.name);

        }
        else
        {
            Debug.Log("Sound not found or currently playing");
        }
    }

    public void StopAmbient(string soundName)
    {
        // Only the last segment is compared with the clip name: "Sounds/rain" matches a clip named
        // "rain". This overload splits on '/' only, StopSound on '/' and '\\'.
        string[] path = soundName.Split('/');
        var source = m_ambientsSource.Find(x => { return x.clip.name == path[path.Length - 1]; });

        if (source != null)
        {
            m_playingSoundsList.Remove(source.clip.name);
            m_ambientsSource.Remove(source);
            Destroy(source.gameObject);
        }
    }

    public void StopAmbient(AudioClip clip)
    {
        var source = m_ambientsSource.Find(x => x.clip == clip);

        if (source != null)
        {
            m_playingSoundsList.Remove(source.clip.name);
            m_ambientsSource.Remove(source);
            Destroy(source.gameObject);
        }
    }

    public void StopSound(string soundName)
    {
        string[] path = soundName.Split('/', '\\');
        var source = m_soundsSource.Find(x => { return x.clip.name == path[path.Length - 1]; });

        if (source != null)
        {
            m_playingSoundsList.Remove(source.clip.name);
            m_soundsSource.Remove(source);
            Destroy(source.gameObject);
        }
    }

    public void StopSound(AudioClip clip)
    {
        var source = m_soundsSource.Find(x => x.clip == clip);

        if (source != null)
        {
            m_playingSoundsList.Remove(source.clip.name);
            m_soundsSource.Remove(source);
            Destroy(source.gameObject);
        }
    }

    public void StopAllAmbients()
    {
        // Going backwards keeps removal from skipping entries; Destroy takes effect at the end of
        // the frame, so the clip name can still be read after it.
        for (int i = m_ambientsSource.Count - 1; i >= 0; i--)
        {
            Destroy(m_ambientsSource[i].gameObject);
            m_playingSoundsList.Remove(m_ambientsSource[i].clip.name);
            m_ambientsSource.Remove(m_ambientsSource[i]);
        }
    }

    private IEnumerator UnloadSoundSource(AudioSource audioSource, float sourceDuration)
    {
        yield return new WaitForSeconds(sourceDuration);

        // A source that StopSound destroyed earlier compares equal to null here, so it is skipped.
        if (audioSource != null)
        {
            m_playingSoundsList.Remove(audioSource.clip.name);
            m_soundsSource.Remove(audioSource);
            Destroy(audioSource.gameObject);
        }
    }

    /// <summary>
    /// The volume first jumps to the profile's music volume and then moves to 0; speed is the
    /// fade's length in seconds.
    /// </summary>
    private void FadeOut(AudioSource audioSource, int speed = 1, Action onFinish = null)
    {
        m_musicFadeOutAction = onFinish;
        audioSource.volume = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.MusicVolume;
        float changeAmount = Mathf.Abs(0 - audioSource.volume);
        m_musicFadeOutRoutine = StartCoroutine(ChangeVolume(audioSource, 0, speed, () =>
        {
            // Cleared before the action runs, so the action sees no fade-out pending.
            m_musicFadeOutRoutine = null;
            m_musicFadeOutAction?.Invoke();
        }));
    }

    private void FadeIn(AudioSource audioSource, int speed = 1, Action onFinish = null)
    {
        m_musicFadeInAction = onFinish;
        audioSource.volume = 0;
        float changeAmount = Mathf.Abs(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.MusicVolume - audioSource.volume);
        m_musicFadeInRoutine = StartCoroutine(ChangeVolume(audioSource, Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.MusicVolume, speed, () =>
        {
            m_musicFadeInAction?.Invoke();
        }));
    }

    private void EndCurrentFadeRoutine()
    {
        if (m_musicFadeOutRoutine != null)
        {
            StopCoroutine(m_musicFadeOutRoutine);
            m_musicFadeOutAction?.Invoke();
            m_musicFadeOutRoutine = null;
        }

        if (m_musicFadeInRoutine != null)
        {
            StopCoroutine(m_musicFadeInRoutine);
            m_musicFadeInAction?.Invoke();
            m_musicFadeInRoutine = null;
        }
    }

    /// <summary>
    /// Moves volume linearly from its current value to destinationValue over duration seconds of
    /// unscaled time. Frames longer than 1 second add nothing, so a stall does not make the fade
    /// jump. Example: duration 2 at 60 frames per second takes about 120 frames.
    /// </summary>
    private IEnumerator ChangeVolume(AudioSource audioSource, float destinationValue, float duration, Action onFinish)
    {
        float movingTime = 0f;
        float start = audioSource.volume;

        while (movingTime <= duration)
        {
            audioSource.volume = Mathf.Lerp(start, destinationValue, movingTime / duration);
            var deltaTime = Time.unscaledDeltaTime;

            if (deltaTime <= 1)
            {
                movingTime += deltaTime;
            }

            yield return null;
        }

        onFinish?.Invoke();
    }

    public void SetMusicVolume(float value)
    {
        // a fade that runs would take the volume back to the one it started toward
        EndCurrentFadeRoutine();
        m_musikSource.volume = value;
    }

    /// <summary>
    /// Only changes sources that exist now; the profile's SoundVolume is not written, and new
    /// sources read it.
    /// </summary>
    public void SetSoundVolume(float value)
    {
        foreach (var source in m_soundsSource)
        {
            source.volume = value;
        }

        foreach (var source in m_ambientsSource)
        {
            source.volume = value;
        }
    }

    /// <summary>
    /// Matches clip names, not resource paths.
    /// </summary>
    public bool IsPlaying(string soundName)
    {
        return m_playingSoundsList.Contains(soundName);
    }

    // This whole concept of music/sound pause wasn't planned. Stuff added in order to make pause mechanics more correct.

    public void Mute()
    {
        // Repeated focus losses do nothing, so a second call cannot overwrite the paused state.
        if (m_isMuted)
        {
            return;
        }

        if (m_musikSource.clip != null && m_musicIsPlayed)
        {
            m_musikSource.Pause();
            // A volume of 0 makes a later ResumeMusic fade in instead of starting at full volume.
            m_musikSource.volume = 0;
        }

        foreach (AudioSource audioSource in m_ambientsSource)
        {
            audioSource.Pause();
        }

        foreach (AudioSource audioSource in m_soundsSource)
        {
            audioSource.Pause();
        }

        m_isMuted = true;
    }

    public void Unmute()
    {
        if (!m_isMuted)
        {
            return;
        }

        // Music only comes back if it was playing when muted, and it fades in from 0 rather than
        // resuming at its old volume.
        if (m_musikSource.clip != null && m_musicIsPlayed)
        {
            m_musikSource.Play();

            FadeIn(m_musikSource, 2);
        }

        foreach (AudioSource audioSource in m_ambientsSource)
        {
            audioSource.Play();
        }

        foreach (AudioSource audioSource in m_soundsSource)
        {
            audioSource.Play();
        }

        m_isMuted = false;
    }

    /// <summary>
    /// Unity calls this when the application gains or loses focus.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            Mute();
        }
        else
        {
            Unmute();
        }
    }
}
