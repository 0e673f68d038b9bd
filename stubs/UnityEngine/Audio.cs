// Stand-in for UnityEngine.AudioSource: there is no sound device; a source holds its settings and plays in
// time only: it is playing from Play until its clip would end (clip.length seconds at its pitch, in unscaled
// game time as audio runs), forever when looping, or until Stop; PlayOneShot plays alongside.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;

        private bool playing;
        private float startedAt;
        private bool paused;
        private float oneShotEndsAt;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled || paused) return false;
                float now = Time.unscaledTime;
                if (now < oneShotEndsAt) return true;
                if (!playing || clip == null) return false;
                return loop || now < startedAt + Duration(clip);
            }
        }

        private float Duration(AudioClip c)
        {
            return pitch == 0f ? float.PositiveInfinity : c.length / Mathf.Abs(pitch);
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            // A disabled source stays silent without a message here, where Unity logs a warning
            // that it cannot play a disabled audio source.
            if (!isActiveAndEnabled) return;
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime + Mathf.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!isActiveAndEnabled || oneShot == null) return;
            oneShotEndsAt = Mathf.Max(oneShotEndsAt, Time.unscaledTime + Duration(oneShot));
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotEndsAt = 0f;
        }

        // Silent until Play starts it over.
        public void Pause()
        {
            paused = isPlaying;
        }
    }
}
