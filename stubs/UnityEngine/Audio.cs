// Stand-in for the Unity engine: audio. Clips are placeholders and a source holds its state; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        /// <summary>True from Play until Stop or Pause, or until the clip's length has passed when it does not loop.</summary>
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time < startedAt + clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; }

        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
