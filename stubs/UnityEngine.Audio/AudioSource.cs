// Stand-in for UnityEngine.AudioSource: nothing is heard; while playing, the position advances with unscaled time each
// frame and playback stops at the clip's end unless it loops.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_clip;
        [SerializeField] private bool m_loop;

        private double _position;
        private bool _playing;
        private bool _paused;

        // Counts Play calls, so the Koreographer stand-in can tell a new playback from a jump.
        internal int PlayCount;

        // Played to its clip's end (and back at 0), until played again or moved: the music player stand-in reports the end.
        internal bool Ended;

        public AudioClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                Ended = false;
                _playing = false;
                _paused = false;
                _position = 0;
            }
        }

        public bool loop
        {
            get { return m_loop; }
            set { m_loop = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get { return _playing && !_paused; }
        }

        public int timeSamples
        {
            get { return (int)_position; }
            set
            {
                _position = value;
                Ended = false;
            }
        }

        // Plays from the current position (a source already playing starts over).
        public void Play()
        {
            if (m_clip == null)
            {
                return;
            }
            if (isPlaying)
            {
                _position = 0;
            }
            _playing = true;
            _paused = false;
            Ended = false;
            PlayCount++;
        }

        public void Pause()
        {
            _paused = _playing;
        }

        public void UnPause()
        {
            _paused = false;
        }

        public void Stop()
        {
            Ended = false;
            _playing = false;
            _paused = false;
            _position = 0;
        }

        private void Awake()
        {
            EngineHost.OnFrame += Advance;
        }

        private void OnDestroy()
        {
            EngineHost.OnFrame -= Advance;
        }

        private void Advance()
        {
            if (!isPlaying)
            {
                return;
            }
            _position += Time.unscaledDeltaTime * m_clip.frequency;
            if (_position < m_clip.samples)
            {
                return;
            }
            if (m_loop && m_clip.samples > 0)
            {
                _position %= m_clip.samples;
            }
            else
            {
                _playing = false;
                _position = 0;
                Ended = true;
            }
        }
    }
}
