// Stand-in for the Unity engine (audio): clips are blank placeholders and nothing is heard, so a source never reports playing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length => 0f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying => false;

        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
        public void Pause() { }
        public void Stop() => time = 0f;
    }
}
