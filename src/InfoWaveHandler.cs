/*
 * Scrolls a row of wave strips with the main player's waveform and places tap-to-tempo and
 * crossfader markers on them. Each frame the row moves left by one wave width plus that width
 * times the playback fraction. ArrangeWaves moves the first wave to the end and rereads the array,
 * so index 0 is then the next wave. A tap-to-tempo show fills _tapToTempoInfobeats, and
 * HitSuccessful and TapToTempoFailed act on that latest set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoWaveHandler : Singleton<InfoWaveHandler>
{
    RectTransform _myRectTransform;
    [SerializeField] InfoWave[] _infoWaves;
    /// <summary>
    /// One wave's width, read from the last wave's LayoutElement minimum width and used as the
    /// scroll unit.
    /// </summary>
    float _lineLength;

    [SerializeField] Sprite[] _tapToTempoSprites;
    int _tapToTempoDoneTimes = 4;
    List<InfoBeatScript> _tapToTempoInfobeats = new List<InfoBeatScript>();

    LayoutGroup _myLayoutGroup;

    [SerializeField] Sprite[] _crossFaderSpritesFromRight;
    [SerializeField] Sprite[] _crossFaderSpritesFromLeft;
    
    float _wavePosPercentage; // From waveformHandler
    float _waveTempPercentage; // For comparison
    
    void Start()
    {
        _myRectTransform = GetComponent<RectTransform>();
        _myLayoutGroup = GetComponent<LayoutGroup>();
        GetInfoWaves();
        // Lets the layout group place the waves for one frame, then disables it so they stay where
        // it put them.
        StartCoroutine(LayoutGroupToggler());
        StartCoroutine(MoveInfoWaveCoroutine());
    }

    void GetInfoWaves()
    {
        _infoWaves = GetComponentsInChildren<InfoWave>();
        _lineLength = _infoWaves[_infoWaves.Length-1].GetComponent<LayoutElement>().minWidth;
    }

    IEnumerator MoveInfoWaveCoroutine()
    {
        while (true)
        {
            MoveInfoWave();
            yield return null;
        }
    }
    void MoveInfoWave()
    {
        switch (Singleton<GameController>.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                return;
            
            case Constants.MainPlayer.Right: 
                _wavePosPercentage = Singleton<WaveformHandler>.Instance.RightWavePosPercentage;
                break;
            
            case Constants.MainPlayer.Left: 
                _wavePosPercentage = Singleton<WaveformHandler>.Instance.LeftWavePosPercentage;
                break;
            
            default: throw new ArgumentOutOfRangeException();
        }

        // _waveTempPercentage is the last applied fraction, so the position changes only once the
        // fraction has moved by at least the threshold.
        if (Mathf.Abs(_wavePosPercentage - _waveTempPercentage) < WaveformHandler.PercetageTreshhold) return;
            
        _waveTempPercentage = _wavePosPercentage;
        // With a width of 400 and a fraction of 0.25, xPos is 500 and the row sits at -500 plus
        // the delay adjustment.
        float xPos = _lineLength + _lineLength * _wavePosPercentage;
        _myRectTransform.anchoredPosition = new Vector2(-xPos + Singleton<WaveformHandler>.Instance.DelayAdjustment, 0);
    }
    
    public void ArrangeWaves(Constants.LeftRight playerSide)
    {
        switch (playerSide)
        {
            case Constants.LeftRight.Right:
                if (Singleton<GameController>.Instance.MainPlayer != Constants.MainPlayer.Right) return;
                break;
            case Constants.LeftRight.Left:
                if (Singleton<GameController>.Instance.MainPlayer != Constants.MainPlayer.Left) return;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(playerSide), playerSide, null);
        }
        
        _infoWaves[0].HideIndicators();
        _infoWaves[0].transform.SetAsLastSibling();
        // The array is read again in hierarchy order, so the moved wave is now last.
        _infoWaves = GetComponentsInChildren<InfoWave>();
        StartCoroutine(LayoutGroupToggler());
    }

    IEnumerator LayoutGroupToggler()
    {
        _myLayoutGroup.enabled = true;
        yield return new WaitForEndOfFrame();
        _myLayoutGroup.enabled = false;
    }

    public void ShowTapToTempoFromNextOne()
    {
        int currentBeat = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();
        int from;
        bool useIndexTwo = false;

        // Beats below 4 use wave 1 from marker 8, beats 4 to 11 wave 2 from marker 0, and later
        // beats wave 2 from marker 8; beat 6 thus shows markers 0 to 3 of wave 2.
        if (currentBeat < 4)
        {
            from = 8;
        }
        else if (currentBeat < 12)
        {
            from = 0;
            useIndexTwo = true;
        }
        else 
        {
            from = 8;
            useIndexTwo = true;
        }

        var wave = useIndexTwo ? _infoWaves[2] : _infoWaves[1];

        _tapToTempoInfobeats = wave.ShowInfoFrom(from, _tapToTempoDoneTimes, _tapToTempoSprites);
    }
    
    public void ShowTapToTempoFromMain()
    {
        _tapToTempoInfobeats = _infoWaves[_infoWaves.Length-1].ShowInfoFrom(8, _tapToTempoDoneTimes, _tapToTempoSprites);
    }

    public void HitSuccessful(int index)
    {
        // index is a position in the latest shown set, 0 to 3 for a four-marker show.
        _tapToTempoInfobeats[index].Hide();
    }

    public void TapToTempoFailed()
    {
        // Markers already hidden by a hit are skipped by Fail, so only the missed ones turn red.
        foreach (InfoBeatScript infoBeatScript in _tapToTempoInfobeats)
        {
            infoBeatScript.Fail();
        }
    }

    public void ShowCrossFaderIconOnNextOne()
    {
        int from;
        bool useIndexTwo = false;

        int currentBeat = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();

        // Beats below 5 use wave 1 at marker 8, below 9 wave 1 at 12, below 13 wave 2 at 0, later
        // ones wave 2 at 4; one marker is shown with the main player's sprite set, none when Idle.
        if (currentBeat < 5)
        {
            from = 8;
        }
        else if (currentBeat < 9)
        {
            from = 12;
        }
        else if (currentBeat < 13)
        {
            from = 0;
            useIndexTwo = true;
        }
        else
        {
            from = 4;
            useIndexTwo = true;
        }
        
        var wave = useIndexTwo ? _infoWaves[2] : _infoWaves[1];

        switch (Singleton<GameController>.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                wave.ShowInfoFrom(from, 1, _crossFaderSpritesFromRight);
                break;
            case Constants.MainPlayer.Left:
                wave.ShowInfoFrom(from, 1, _crossFaderSpritesFromLeft);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    public void ShowCrossFaderIconOnIntro()
    {
        // The intro marker goes on the first marker of the last wave with the set opposite to the
        // main player, where ShowCrossFaderIconOnNextOne uses the matching one.
        switch (Singleton<GameController>.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                _infoWaves[_infoWaves.Length-1].ShowInfoFrom(0, 1, _crossFaderSpritesFromLeft);
                break;
            case Constants.MainPlayer.Left:
                _infoWaves[_infoWaves.Length-1].ShowInfoFrom(0, 1, _crossFaderSpritesFromRight);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
