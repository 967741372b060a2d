// Stand-in for Koreographer's Koreography data (SonicBloom.Koreo): a clip, its sample rate, a tempo and tracks of events.
using System.Collections.Generic;
using SonicBloom.Koreo.Players;
using UnityEngine;

namespace SonicBloom.Koreo
{
    public delegate void KoreographyEventCallback(KoreographyEvent koreoEvent);

    public class KoreographyEvent
    {
        public int StartSample { get; set; }
    }

    public class KoreographyTrack : ScriptableObject
    {
        private readonly List<KoreographyEvent> _events = new List<KoreographyEvent>();

        public string EventID { get; set; }

        public void AddEvent(KoreographyEvent koreoEvent)
        {
            _events.Add(koreoEvent);
        }

        public List<KoreographyEvent> GetAllEvents()
        {
            return _events;
        }
    }

    public class Koreography : ScriptableObject
    {
        // The music players that hold this Koreography (loaded by LoadSong), most recent last.
        internal readonly List<SimpleMusicPlayer> Players = new List<SimpleMusicPlayer>();

        public AudioClip SourceClip { get; set; }
        public int SampleRate { get; set; }
        // The tempo: one beat every this many samples.
        public double SamplesPerBeat { get; set; }
        public List<KoreographyTrack> Tracks { get; } = new List<KoreographyTrack>();

        public KoreographyTrack GetTrackAtIndex(int index)
        {
            return index >= 0 && index < Tracks.Count ? Tracks[index] : null;
        }

        // The position of the player that plays this (else of the last one that loaded it), less its Koreographer's
        // event delay; 0 before the start.
        public int GetLatestSampleTime()
        {
            SimpleMusicPlayer player = Players.Count > 0 ? Players[Players.Count - 1] : null;
            foreach (SimpleMusicPlayer p in Players)
            {
                if (p.IsPlaying)
                {
                    player = p;
                    break;
                }
            }
            return player == null ? 0 : Mathf.Max(0, player.DelayedSampleTime());
        }

        public double GetBeatTimeFromSampleTime(int sampleTime, int subdivisions)
        {
            return sampleTime / SamplesPerBeat * subdivisions;
        }
    }
}
