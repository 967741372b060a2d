// Stand-in for the Koreographer component (SonicBloom.Koreo): holds the Koreographies its music players loaded and each
// frame sends the events their delayed play position passed to the callbacks registered for the event's track.
using System;
using System.Collections.Generic;
using System.Linq;
using SonicBloom.Koreo.Players;
using UnityEngine;

namespace SonicBloom.Koreo
{
    public class Koreographer : MonoBehaviour
    {
        private sealed class Loaded
        {
            public Koreography Koreography;
            public SimpleMusicPlayer Player;
            public int PlayCount;
            public int LastTime;
        }

        private readonly List<Loaded> _loaded = new List<Loaded>();
        private readonly Dictionary<string, List<KoreographyEventCallback>> _callbacks =
            new Dictionary<string, List<KoreographyEventCallback>>();

        public float EventDelayInSeconds { get; set; }

        public Koreography GetKoreographyAtIndex(int index)
        {
            return index >= 0 && index < _loaded.Count ? _loaded[index].Koreography : null;
        }

        public void RegisterForEvents(string eventID, KoreographyEventCallback callback)
        {
            List<KoreographyEventCallback> list;
            if (!_callbacks.TryGetValue(eventID, out list))
            {
                list = new List<KoreographyEventCallback>();
                _callbacks[eventID] = list;
            }
            list.Add(callback);
        }

        public void UnregisterForAllEvents(object obj)
        {
            foreach (List<KoreographyEventCallback> list in _callbacks.Values)
            {
                list.RemoveAll(c => ReferenceEquals(c.Target, obj));
            }
        }

        // Length and rate of the music clip playing (else of the last one loaded).
        public int GetMusicSampleLength()
        {
            AudioClip clip = CurrentClip();
            return clip == null ? 0 : clip.samples;
        }

        public int GetMusicSampleRate()
        {
            AudioClip clip = CurrentClip();
            return clip == null ? 0 : clip.frequency;
        }

        internal void Load(Koreography koreography, SimpleMusicPlayer player)
        {
            _loaded.Add(new Loaded
            {
                Koreography = koreography,
                Player = player,
                PlayCount = player.Source.PlayCount,
                LastTime = int.MinValue
            });
        }

        internal void Unload(SimpleMusicPlayer player)
        {
            _loaded.RemoveAll(l => l.Player == player);
        }

        internal int DelayedSampleTime(SimpleMusicPlayer player, Koreography koreography)
        {
            return player.Source.timeSamples - (int)Math.Round(EventDelayInSeconds * koreography.SampleRate);
        }

        private AudioClip CurrentClip()
        {
            Loaded current = _loaded.FirstOrDefault(l => l.Player.IsPlaying) ?? _loaded.LastOrDefault();
            return current == null ? null : current.Player.Source.clip;
        }

        private void Update()
        {
            foreach (Loaded loaded in _loaded.ToArray())
            {
                AudioSource source = loaded.Player.Source;
                if (!source.isPlaying)
                {
                    continue;
                }
                int now = DelayedSampleTime(loaded.Player, loaded.Koreography);
                if (source.PlayCount != loaded.PlayCount)
                {
                    // Played again from its start: every event up to now counts.
                    loaded.PlayCount = source.PlayCount;
                    loaded.LastTime = int.MinValue;
                }
                else if (now < loaded.LastTime)
                {
                    // Moved back (a deck synced to the other): nothing was passed.
                    loaded.LastTime = now;
                }
                foreach (KeyValuePair<string, List<KoreographyEventCallback>> pair in _callbacks.ToArray())
                {
                    KoreographyTrack track = loaded.Koreography.Tracks.FirstOrDefault(t => t.EventID == pair.Key);
                    if (track == null)
                    {
                        continue;
                    }
                    foreach (KoreographyEvent koreoEvent in track.GetAllEvents())
                    {
                        // Only the start sample triggers a call here; Koreographer also calls back
                        // a span event on every update its range overlaps.
                        if (koreoEvent.StartSample <= loaded.LastTime || koreoEvent.StartSample > now)
                        {
                            continue;
                        }
                        foreach (KoreographyEventCallback callback in pair.Value.ToArray())
                        {
                            callback(koreoEvent);
                        }
                    }
                }
                loaded.LastTime = now;
            }
        }
    }
}
