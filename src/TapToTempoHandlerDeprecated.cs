/*
 * Runs tap-to-tempo rounds for the two vinyl players. An activation coroutine loads the beat
 * sample times to tap, waits for a start beat, then arms one side and starts a miss checker. Each
 * vinyl tap is compared with the next expected sample within a hit window, which is a percentage
 * of the record's beat delta. Enough hits sync the tracks and queue a crossfader marker; a wrong
 * or missed tap clears everything and retries on the other side. The armed flags, _hitIndex and
 * _hitSampleTimes are state shared by all of these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
///     Handles activation of TapToTempo and beginning / ending tracks
/// </summary>
/// <remarks>
///     Deprecated;
///     Gets fired in every single frame after calling ActivateTapToTempoFromNextOne or ActivateTapToTempoFromMain (depending on round)
/// </remarks>
public class TapToTempoHandlerDeprecated : Singleton<TapToTempoHandlerDeprecated> 
{
    /// <summary>
    /// At most one of these flags is true, because ActivateTapToTempo refuses to arm a side while
    /// either is set.
    /// </summary>
    [SerializeField] private bool _rightPlayerTapToTempoActivated;
    [SerializeField] private bool _leftPlayerTapToTempoActivated;
    private bool _promptTtt;
    /// <summary>
    /// Position in _hitSampleTimes of the next beat to tap. It is reset to 0 when a side is armed
    /// and when a round fails.
    /// </summary>
    private int _hitIndex;
    private Coroutine _hitMissedChecker;
    
    [Header("Tap-To-Tempo Variables")]
    [SerializeField] private string _tapToTempoFailedString = "Failed... \nPrepare to Try Again!";
    [SerializeField] private string _tapToTempoSuccessString = "Success!";
    [SerializeField] private string _tapToTempoPrepareString = "Prepare for Tap To Tempo!";
    [SerializeField] private string _tapToTempoNow = "NOW!";

    [SerializeField] private int _beatCountToPromptTtt = 4;
    [SerializeField, Range(0, 100)] private int _hitWindowPercentage = 30;
    /// <summary>
    /// Hit window in samples. Start recomputes it from the percentage, so this value only holds
    /// until then.
    /// </summary>
    private int _hitWindow = 10000;
    /// <summary>
    /// Holds TtTLoopCount/2 expected sample times, taken from the main player's first Koreography
    /// track. GetHitSampleTimes replaces the list on each new round.
    /// </summary>
    private List<HitMarkerValues> _hitSampleTimes = new List<HitMarkerValues>();
    /// <summary>
    /// Crossfader markers, oldest first. Each mixer tap takes out one marker.
    /// </summary>
    private Queue<HitMarkerValues> _mixerMarkersInQueue = new Queue<HitMarkerValues>();

    public bool RightPlayerTapToTempoActivated { get { return _rightPlayerTapToTempoActivated; } }
    public bool LeftPlayerTapToTempoActivated { get { return _leftPlayerTapToTempoActivated; } }
    
    // ---------------------------------------  Start  ---------------------------------------
    
    private void Start()
    {
        CalculateHitWindow();
    }
    
    // ---------------------------------------  Activate Tap To Tempo  ---------------------------------------

    public void ActivateTapToTempoFromNextOne(Constants.LeftRight playerToActivate)
    {
        StartCoroutine(ActivateTapToTempoFromNextOneIEnum(playerToActivate));
    }

    private IEnumerator ActivateTapToTempoFromNextOneIEnum(Constants.LeftRight playerToActivate)
    {
        // Beat count below 4 or 12 and above: taps start at event 8 and arming waits for beat
        // TtTLoopCount-1. Beat count 4 to 11: taps start at event 0 and arming waits for
        // 2*TtTLoopCount-1. For example, beat count 7 takes the middle branch.
        int beatCount = GameController.Instance.GetBeatCountFromActivePlayer();
        int startFrom;
        int activateFrom;

        if (beatCount < 4)
        {
            startFrom = 8;
            activateFrom = Constants.TtTLoopCount-1;
        }
        else if (beatCount < 12)
        {
            startFrom = 0;
            activateFrom = Constants.TtTLoopCount*2-1;
        }
        else
        {
            startFrom = 8;
            activateFrom = Constants.TtTLoopCount-1;
        }
        
        PromptForTapToTempoComing();
        GetHitSampleTimes(startFrom);
        
        // Checked every frame for exact equality, so the wait lasts until the active player's beat
        // count reaches that value.
        while (GameController.Instance.GetBeatCountFromActivePlayer() != activateFrom)
        {
            yield return null;
        }
        
        ActivateTapToTempo(playerToActivate);
    }
    
    public void ActivateTapToTempoFromMain(Constants.LeftRight playerToActivate)
    {     
        StartCoroutine(ActivateTapToTempoFromMainIEnum(playerToActivate));
    }

    private IEnumerator ActivateTapToTempoFromMainIEnum(Constants.LeftRight playerToActivate)
    {
        // A prompt is shown only once the beat count has passed _beatCountToPromptTtt.
        if (GameController.Instance.GetBeatCountFromActivePlayer() > _beatCountToPromptTtt)
        {
            PromptForTapToTempoComing();    
        }
        
        GetHitSampleTimes(8); 
        // Arms only when a player is in the Main song state and the beat count equals
        // TtTLoopCount-1.
        while (!((GameController.Instance.RightPlayerSongState == Constants.SongState.Main 
                 || GameController.Instance.LeftPlayerSongState == Constants.SongState.Main)
                && GameController.Instance.GetBeatCountFromActivePlayer() == Constants.TtTLoopCount-1))
        {
            yield return null;
        }
        ActivateTapToTempo(playerToActivate);
    }
    
    private void ActivateTapToTempo(Constants.LeftRight playerToActivate)
    {
        // no two TtTs at the same time
        if (_leftPlayerTapToTempoActivated || _rightPlayerTapToTempoActivated) return;
        
        // Counting starts again at the first expected sample. The miss checker's handle is kept so
        // that a failure can stop it.
        _hitIndex = 0;
        switch (playerToActivate)
        {
            case Constants.LeftRight.Right:
                _rightPlayerTapToTempoActivated = true;
                break;
            case Constants.LeftRight.Left:
                _leftPlayerTapToTempoActivated = true;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(playerToActivate), playerToActivate, null);
        }
        
        _hitMissedChecker = StartCoroutine(HitMissedChecker());
    }

    // ---------------------------------------  Tap-To-Tempo activation  ---------------------------------------
    
    public void CheckForTapToTempoPrompt()
    {
        // A prompt needs all of these: no prompt pending, no side armed, the main player's clip at
        // the prompt beat, the players not yet synced, and the other player still in Intro. An
        // Idle main player never prompts.
        if (_promptTtt) return;
        if (_leftPlayerTapToTempoActivated || _rightPlayerTapToTempoActivated) return;
        switch (GameController.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                if (GameController.RightClipBeatCount() == _beatCountToPromptTtt
                    && !GameController.Instance.PlayersSynced 
                    && GameController.Instance.LeftPlayerSongState == Constants.SongState.Intro)
                {
                    PromptForTapToTempoComing();
                }
                break;
            case Constants.MainPlayer.Left:
                if (GameController.LeftClipBeatCount() == _beatCountToPromptTtt 
                    && !GameController.Instance.PlayersSynced 
                    && GameController.Instance.RightPlayerSongState == Constants.SongState.Intro)
                {
                    PromptForTapToTempoComing();
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }   
        
    }

    public void PromptForTapToTempoComing()
    {
    }

    // ---------------------------------------  Checking  ---------------------------------------
    
    public void TapOnVinyl(Constants.LeftRight playerSideTapped)
    {
		// Taps are ignored unless a side is armed. The tapped side only chooses which vinyl
		// animates; CheckHit judges timing against the main player's delayed sample.
		if (! (_leftPlayerTapToTempoActivated || _rightPlayerTapToTempoActivated)) return;
        
        switch (playerSideTapped)
        {
            case Constants.LeftRight.Right:
                GameController.Instance.RightVinylPlayer.PlayClickAnimation();
                break;
            case Constants.LeftRight.Left:
                GameController.Instance.LeftVinylPlayer.PlayClickAnimation();            
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        CheckHit(playerSideTapped);
    }
    
    // ---------------------------------------  Success  ---------------------------------------

    private void TapToTempoSuccessful()
    {
        Singleton<GigUiHandler>.Instance.SetMiddlePromptText(_tapToTempoSuccessString);

        // Disarms whichever side was armed, checking right before left.
        if (_rightPlayerTapToTempoActivated)
        {
            _rightPlayerTapToTempoActivated = false;
        }
        else if (_leftPlayerTapToTempoActivated)
        {
            _leftPlayerTapToTempoActivated = false;
        }

        int beatCount = GameController.Instance.GetBeatCountFromActivePlayer();
        // A beat count strictly between TtTLoopCount/2 and 1.5*TtTLoopCount, with either player in
        // Outro, sets both players to play again.
        if (beatCount > Constants.TtTLoopCount / 2 && beatCount < Constants.TtTLoopCount + Constants.TtTLoopCount / 2)
        {
            if (GameController.Instance.LeftPlayerSongState == Constants.SongState.Outro
                || GameController.Instance.RightPlayerSongState == Constants.SongState.Outro)
            {
                MusicController.Instance.PlayAgainRight = true;
                MusicController.Instance.PlayAgainLeft = true;
            }
        }
        else
        {
            switch (GameController.Instance.MainPlayer)
            {
                case Constants.MainPlayer.Idle:
                    break;
                case Constants.MainPlayer.Right:
                    break;
                case Constants.MainPlayer.Left:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Tracks are synced before the crossfader marker is queued. Both steps run before
        // PlayersSynced is set, which stops further prompts.
        MusicController.Instance.SynchronizeTracks();
        InitializeCrossfaderMarkers();
        GameController.Instance.PlayersSynced = true;
		
		ScoreSystem.Instance.SuccessReward(ScoreSystem.SuccessRewardSource.TapToBeat);

		AnalyticsHandler.Instance.TapToTempoSuccess();
    }

    
    // ---------------------------------------  Get Sample Times  ---------------------------------------
    
    private void GetHitSampleTimes(int from)
    {
        SonicBloom.Koreo.Koreographer mainKoreographer = GameController.Instance.GetMainPlayerKoreographer();
        // If there is no main Koreographer, the method returns and the previous sample times stay
        // in use.
        if (mainKoreographer == null) return;
        
        _hitSampleTimes = new List<HitMarkerValues>();

        List<SonicBloom.Koreo.KoreographyEvent> list =
            mainKoreographer.GetKoreographyAtIndex(0).GetTrackAtIndex(0).GetAllEvents();

            // Reads events from index `from` up to from+TtTLoopCount/2-1. The track needs at least
            // that many events, or the list indexer throws.
            for (int i = from; i < from+Constants.TtTLoopCount / 2; i++)
            {
                _hitSampleTimes.Add(new HitMarkerValues
                {
                    SampleTime = list[i].StartSample
                });
            }
        
    }

    // ---------------------------------------  Success or Failure  ---------------------------------------

    private void CheckHit(Constants.LeftRight sideHit)
    {
        int currentSampleDelayed =  GameController.Instance.GetDelayedMainPlayerSampleTime();
        // A hit needs the delayed playback sample within _hitWindow of the expected sample.
        bool success = Mathf.Abs(_hitSampleTimes[_hitIndex].SampleTime - currentSampleDelayed) <= _hitWindow;

        // An expected sample of 0 or less is a beat at the start of the track. A tap just before
        // the record ends also counts: with length 100000 and window 3000, a tap at 98500 is 1500
        // short, which is a hit.
        if ((!success) && (_hitSampleTimes[_hitIndex].SampleTime <= 0) )
        {
            success = RecordBank.Instance.GetRecordSampleLength() - currentSampleDelayed <= _hitWindow;
        }

        if (success)
        {
            HitSuccess();
        }
        else
        {
            TapToTempoFailed();
        }
    }
    
    private void HitSuccess()
    {
        _hitIndex++;

        // TtTLoopCount/2 hits, which is the size of _hitSampleTimes, complete the round. Until
        // then, the prompt shows the hit count, for example "3".
        if (_hitIndex >= Constants.TtTLoopCount / 2)
        {
            TapToTempoSuccessful();
        }
        else
        {
            Singleton<GigUiHandler>.Instance.SetMiddlePromptText(_hitIndex.ToString());
        }
    }

    private void TapToTempoFailed()
    {
        _leftPlayerTapToTempoActivated = false;
        _rightPlayerTapToTempoActivated = false;
        // The round's miss checker ends with it, so only the retry's checker runs.
        if (_hitMissedChecker != null) StopCoroutine(_hitMissedChecker);
        Singleton<GigUiHandler>.Instance.SetMiddlePromptText(_tapToTempoFailedString);

        _hitIndex = 0;

        Constants.LeftRight otherLeftRight;
        // The retry goes to the side opposite the main player; an Idle main player counts as
        // Right, so the retry is Left. ActivateTapToTempoFromNextOne reloads the sample times for
        // the retry.
        switch (GameController.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
            case Constants.MainPlayer.Right:
                otherLeftRight = Constants.LeftRight.Left;
                break;
            case Constants.MainPlayer.Left:
                otherLeftRight = Constants.LeftRight.Right;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        AnalyticsHandler.Instance.TapToTempoFailed();
        
        ActivateTapToTempoFromNextOne(otherLeftRight);
    }

    // ---------------------------------------  Hit Missed  ---------------------------------------
    
    private IEnumerator HitMissedChecker()
    {

        SonicBloom.Koreo.Koreographer mainKoreographer = GameController.Instance.GetMainPlayerKoreographer();
        // With no main Koreographer, no miss checking happens for this round.
        if (mainKoreographer == null) yield break;

        
        // The start sample of the track's second event sets the end of the window in which a beat
        // counts as missed.
        int sampleDelta = mainKoreographer.GetKoreographyAtIndex(0).GetTrackAtIndex(0).GetAllEvents()[1].StartSample;

        while (true)
        {
            if (_hitIndex >= _hitSampleTimes.Count) break;
            int currentSampleTime = GameController.Instance.GetDelayedMainPlayerSampleTime();

            // For example, with an expected sample of 40000, a window of 3000 and a delta of
            // 20000, a position from 43001 to 59999 fails the round.
            if (currentSampleTime > _hitSampleTimes[_hitIndex].SampleTime + _hitWindow
                && currentSampleTime < _hitSampleTimes[_hitIndex].SampleTime + sampleDelta)
            {
                TapToTempoFailed();
                break;
            }
            
            yield return null;
        }
    }

    // ---------------------------------------  Hit Window (Percentage)  ---------------------------------------

    public void SetHitWindowPercentage(int percentage)
    {
        // The percentage is clamped to 0..100, and the window is recomputed at once.
        _hitWindowPercentage = Mathf.Clamp(percentage, 0 ,100);
        CalculateHitWindow();
    }
    
    private void CalculateHitWindow()
    {
        // For example, 30% of a record delta of 22050 samples gives a window of 6615 samples.
        _hitWindow = Mathf.RoundToInt((_hitWindowPercentage / 100f) * RecordBank.Instance.GetRecordDelta());
    }

    // ---------------------------------------  Crossfader Handling  ---------------------------------------
    
    private void InitializeCrossfaderMarkers()
    {
        int indexOfEventToHit;
        int trackOfEventToHit = 0;
        int beatCount = GameController.Instance.GetBeatCountFromActivePlayer();

        // Picks the marker event from the beat count: up to half a loop uses event TtTLoopCount;
        // up to one loop uses 1.5*TtTLoopCount; up to 1.5 loops uses 0; anything later uses
        // TtTLoopCount/2.
        if (beatCount <= Constants.TtTLoopCount / 2)
        {
            indexOfEventToHit = Constants.TtTLoopCount;
        }
        else if (beatCount <= Constants.TtTLoopCount)
        {
            indexOfEventToHit = Constants.TtTLoopCount + Constants.TtTLoopCount / 2;
        }
        else if (beatCount <= Constants.TtTLoopCount + Constants.TtTLoopCount / 2)
        {
            indexOfEventToHit = 0;
            trackOfEventToHit = 1;
        }
        else
        {
            indexOfEventToHit = Constants.TtTLoopCount / 2;
            trackOfEventToHit = 1;
        }

        // The marker's sample is read from track 0 of the left player's current Koreography.
        int startSample = MusicController.Instance.CurrentLeftKoreography.GetTrackAtIndex(0).GetAllEvents()[indexOfEventToHit].StartSample;
        
        HitMarkerValues crossfaderMarkerValues = new HitMarkerValues
        {
            SampleTime = startSample
        };

        _mixerMarkersInQueue.Enqueue(crossfaderMarkerValues);
    }

    public void InitializeCrossfaderMarkerFromIntro()
    {
        // A marker at sample 0 falls under the wrap rule in CheckCrossIconHit, which also accepts
        // taps just before the record ends.
        HitMarkerValues crossfaderMarkerValues = new HitMarkerValues()
        {
            SampleTime = 0
        };
        
        _mixerMarkersInQueue.Enqueue(crossfaderMarkerValues);
    }


    public void TabOnMixer()
    {
        CheckCrossIconHit();
    }
    
    private void CheckCrossIconHit()
    {
        // An empty queue ignores the tap.
        if (_mixerMarkersInQueue.Count <= 0) return;
        
        int currentSampleDelayed = GameController.Instance.GetDelayedMainPlayerSampleTime();
        
        // The marker is used up even when the tap misses. A miss only loses the reward; there is
        // no other penalty.
        HitMarkerValues markerValues = _mixerMarkersInQueue.Dequeue();
        if (markerValues == null) return;
        
        bool success = Mathf.Abs(markerValues.SampleTime - currentSampleDelayed) <= _hitWindow;

        if ((!success) && (markerValues.SampleTime <= 0))
        {
            success = RecordBank.Instance.GetRecordSampleLength() - currentSampleDelayed <= _hitWindow;
        }
        
        if (success)
        {
            ScoreSystem.Instance.SuccessReward(ScoreSystem.SuccessRewardSource.TapToBeat);
        }
    }
}
