using System;
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;

/// <summary>
/// The delay calibration's beat marker: it falls onto the target box on each beat of the music,
/// shifted by the delay, the way MixingHitMarker places its markers.
/// </summary>
public class LatencyMarker : MonoBehaviour
{
    [HideInInspector]
    public int delayInSamples;

    [SerializeField] private float _distancePerBeat = 1f;

    private Koreographer _koreographer;
    private SimpleMusicPlayer _musicPlayer;
    private float _targetY;

    public void SetupMarker(Koreographer koreographer, SimpleMusicPlayer musicPlayer, float targetY)
    {
        _koreographer = koreographer;
        _musicPlayer = musicPlayer;
        _targetY = targetY;
    }

    private void Update()
    {
        if (_musicPlayer == null)
        {
            return;
        }

        var koreography = _koreographer.GetKoreographyAtIndex(0);
        var sampleTime = _musicPlayer.GetSampleTimeForClip(_musicPlayer.GetCurrentClipName()) - delayInSamples;
        var beatTime = koreography.GetBeatTimeFromSampleTime(sampleTime, 1);
        // The marker sits one beat's distance above the box right after a beat and reaches the
        // box on the next one.
        var beatsToNext = Math.Ceiling(beatTime) - beatTime;

        var localPosition = transform.localPosition;
        transform.localPosition = new Vector3(localPosition.x, _targetY + (float) beatsToNext * _distancePerBeat,
            localPosition.z);
    }
}
