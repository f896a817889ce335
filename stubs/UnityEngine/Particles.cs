// Stand-in for the Unity engine: ParticleSystem. Nothing is emitted: it plays from Play until Stop, or, when
// it does not loop, until duration + startLifetime seconds of Time.time have passed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, paused;
        float startedAt, pausedAt;

        public float duration = 5f;
        public bool loop = true;
        public float startLifetime = 5f;

        public bool isPlaying
        {
            get
            {
                if (playing && !paused && !loop && Time.time >= startedAt + duration + startLifetime) playing = false;
                return playing && !paused;
            }
        }

        public void Play()
        {
            if (paused) startedAt += Time.time - pausedAt;
            else if (!isPlaying) startedAt = Time.time;
            playing = true;
            paused = false;
        }

        public void Stop() { playing = paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void Clear() { }

        public bool IsAlive() { return isPlaying || paused; }
    }
}
