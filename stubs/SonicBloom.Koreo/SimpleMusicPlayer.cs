// Stand-in for Koreographer's SimpleMusicPlayer (SonicBloom.Koreo.Players): plays a Koreography's clip on the AudioSource
// beside it and loads the Koreography into the Koreographer on it or above it.
using UnityEngine;

namespace SonicBloom.Koreo.Players
{
    public class SimpleMusicPlayer : MonoBehaviour
    {
        // The song loaded when the player wakes (set in the scene).
        [SerializeField] private Koreography koreography;

        private AudioSource _source;
        private Koreographer _koreographer;
        private Koreography _current;

        internal AudioSource Source
        {
            get
            {
                if (_source == null)
                {
                    _source = GetComponent<AudioSource>();
                }
                if (_source == null)
                {
                    _source = gameObject.AddComponent<AudioSource>();
                }
                return _source;
            }
        }

        public bool IsPlaying
        {
            get { return Source.isPlaying; }
        }

        private void Awake()
        {
            if (koreography != null)
            {
                LoadSong(koreography, 0, false);
            }
        }

        private void OnDestroy()
        {
            Unload();
        }

        public void LoadSong(Koreography koreo, int startSampleTime, bool autoPlay)
        {
            Unload();
            _current = koreo;
            _koreographer = GetComponentInParent<Koreographer>();
            koreo.Players.Add(this);
            if (_koreographer != null)
            {
                _koreographer.Load(koreo, this);
            }
            Source.clip = koreo.SourceClip;
            Source.timeSamples = startSampleTime;
            if (autoPlay)
            {
                Source.Play();
            }
        }

        public void Play()
        {
            Source.Play();
        }

        public void Stop()
        {
            Source.Stop();
        }

        public string GetCurrentClipName()
        {
            return Source.clip == null ? string.Empty : Source.clip.name;
        }

        // A clip played to its end stays at its end until it is played again (the source itself is back at 0).
        public int GetSampleTimeForClip(string clipName)
        {
            if (Source.clip == null || Source.clip.name != clipName)
            {
                return 0;
            }
            return Source.Ended ? Source.clip.samples : Source.timeSamples;
        }

        internal int DelayedSampleTime()
        {
            return _koreographer == null ? Source.timeSamples : _koreographer.DelayedSampleTime(this, _current);
        }

        private void Unload()
        {
            if (_current == null)
            {
                return;
            }
            _current.Players.Remove(this);
            if (_koreographer != null)
            {
                _koreographer.Unload(this);
            }
            _current = null;
        }
    }
}
