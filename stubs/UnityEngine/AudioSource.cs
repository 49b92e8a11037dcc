// Stand-in for UnityEngine's AudioSource (Unity is not here): plays nothing, but its play position runs with
// game time (Time.time) from the moment it starts, wrapping at the clip's length when looping and stopping at
// the end otherwise. Worked out lazily from Time.time on each read.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _playing;
        private float _startTime;

        /// Clamped to 0..1 (the scripts' fades rely on reaching 0 exactly).
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// True from Play (or PlayDelayed, during its delay too) until Stop or the end of a clip that does not loop.
        public bool isPlaying
        {
            get
            {
                if (_playing && (clip == null || (!loop && Time.time - _startTime >= clip.length)))
                {
                    _playing = false;
                }
                return _playing;
            }
        }

        /// Seconds into the clip; 0 while stopped or still in a PlayDelayed delay.
        public float time
        {
            get
            {
                float elapsed = Time.time - _startTime;
                if (!isPlaying || elapsed <= 0f || clip.length <= 0f)
                {
                    return 0f;
                }
                return loop ? Mathf.Repeat(elapsed, clip.length) : elapsed;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        /// A source without a clip does not start.
        public void PlayDelayed(float delay)
        {
            _playing = clip != null;
            _startTime = Time.time + delay;
        }

        /// A one-shot sound neither changes the clip nor the play position.
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
