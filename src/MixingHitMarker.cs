/*
 * Moves a pooled marker along a line in time with the music and judges it as hit or missed.
 * PlaceMarker resets state, copies the sample values, picks a speed from the difficulty and
 * subscribes to events. Each Update then computes a target position from the followed player's
 * sample time and eases toward it. A line event (MyLineHit) or the hitting-area calls decide hit
 * or miss, and ReturnMarker unsubscribes, reparents the marker to the pool and hands it back to
 * MixingModeController; passing the withdraw point also returns it.
 */
using System;
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.Events;

public class MixingHitMarker : MonoBehaviour
{
    private HitMarkerValues _markerValues;
    private float _bufferPointOnLine;
    private float _hittingPointOnLine;
    private float _withdrawPointOnLine;

    [SerializeField]
    private SpriteRenderer _mySpriteRenderer;
    
    private Transform _myTransform;

    [HideInInspector]
    public bool onLine;

    private Koreography _myKoreography;
    /// <summary>
    /// Number of record lengths added to the marker's sample offset; lowered once per main-player
    /// part event.
    /// </summary>
    private int _partMultiplier;
    private int _recordSampleLength;

    /// <summary>
    /// Null follows the main player's clock; a side follows that player until its song becomes
    /// Empty.
    /// </summary>
    private Constants.LeftRight? _sideToFollow;
    private int _delayInSamples;

    private bool _inHittingArea;
    private bool _markerHit;

    private EventManager.Events _eventToListen;

    private float _speedMultiplier = 2f;

    public HitMarkerValues MarkerValues
    {
        get { return _markerValues; }
    }

    private void Update()
    {
        UpdateMarkerPosition();
    }

    public void PlaceMarker(HitMarkerValues hittingSample, float hittingPointOnLine, float bufferPointOnLine, float withdrawPointOnLine,
        Transform lineTransform, int partIndex, Sprite markerSprite, EventManager.Events eventToListen, Constants.LeftRight? sideToFollow)
    {
        _sideToFollow = sideToFollow;
        PlaceMarker(hittingSample,hittingPointOnLine,bufferPointOnLine,withdrawPointOnLine,lineTransform,partIndex,markerSprite,eventToListen);
    }

    public void PlaceMarker(HitMarkerValues hittingSample, float hittingPointOnLine, float bufferPointOnLine, float withdrawPointOnLine,
        Transform lineTransform, int partIndex, Sprite markerSprite, EventManager.Events eventToListen)
    {
        _inHittingArea = false;
        _markerHit = false;
        
        // A copy of its own: a Double places two markers from one set of values.
        _markerValues = new HitMarkerValues { SampleTime = hittingSample.SampleTime, line = hittingSample.line };
        _hittingPointOnLine = hittingPointOnLine;
        _bufferPointOnLine = bufferPointOnLine;
        _withdrawPointOnLine = withdrawPointOnLine;
        
        _mySpriteRenderer.sprite = markerSprite;
        _mySpriteRenderer.color = Color.white;
        _delayInSamples = GetAudioDelayInSamples();
        _myKoreography = Singleton<GameController>.Instance.GetMainPlayerKoreographer().GetKoreographyAtIndex(0);
        
        _partMultiplier = partIndex;
        _recordSampleLength = Singleton<RecordBank>.Instance.GetRecordSampleLength();
        _myTransform = transform;
        
        // Parenting to the line makes local y a distance measured along that line.
        _myTransform.parent = lineTransform;
        _myTransform.localRotation = Quaternion.identity;

        _eventToListen = eventToListen;

        // samplesPerLineUnit is SampleRate divided by this, so at 44100 Hz Easy gives 22050
        // samples per unit and Hard gives 14700.
        switch (Singleton<GigInitials>.Instance.DifficultyLevel)
        {
            case Constants.DifficultyLevel.Tutorial:
            case Constants.DifficultyLevel.Easy:
                _speedMultiplier = 2f;
                break;
            case Constants.DifficultyLevel.Normal:
                _speedMultiplier = 2.5f;
                break;
            case Constants.DifficultyLevel.Hard:
                _speedMultiplier = 3f;
                break;
            // An unlisted difficulty throws before events are subscribed or onLine is set.
            default: throw new ArgumentOutOfRangeException();
        }
        // Starts one unit past its target, so the first Updates ease it onto the computed track
        // position.
        _myTransform.localPosition = new Vector3(0, CalculatePosition() + 1f, 0);
        
        StartListeningEvents();
        onLine = true;
    }

    public void ReturnMarker()
    {
        onLine = false;
        _sideToFollow = null;
        _myTransform = transform;
        _myTransform.parent = Singleton<MixingModeController>.Instance.MarkerPoolParent;
        _myTransform.localPosition = Vector3.zero;
        
        StopListeningEvents();
        Singleton<MixingModeController>.Instance.ReturnMarker(this);
    }
    
    private float CalculatePosition()
    {
        // If the followed player's song is Empty, rebase onto the main player before any clock is
        // read.
        if (_sideToFollow != null)
        {
            switch (_sideToFollow.Value)
            {
                case Constants.LeftRight.Right:
                    if (Singleton<GameController>.Instance.RightPlayerSongState ==
                        Constants.SongState.Empty)
                    {
                        ChangeMarkerFollowingSide();
                    }
                    break;
                case Constants.LeftRight.Left:
                    if (Singleton<GameController>.Instance.LeftPlayerSongState ==
                        Constants.SongState.Empty)
                    {
                        ChangeMarkerFollowingSide();
                    }
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        var playerSampleTime = _sideToFollow == null ? Singleton<GameController>.Instance.GetNotDelayedMainPlayerSampleTime() : Singleton<MusicController>.Instance.GetNotDelayedPlayerSampleTime(_sideToFollow.Value);
        
        var samplesPerLineUnit = _myKoreography.SampleRate / _speedMultiplier;

        var position = _hittingPointOnLine;
        // With hitting point 0, 22050 samples per unit, and no delay or part offset, a SampleTime
        // of 44100 puts the marker at 2 when the clock reads 0 and at the hitting point when it
        // reads 44100; each part multiplier adds one record length of lead.
        position -= (playerSampleTime - _delayInSamples - _markerValues.SampleTime - _recordSampleLength * _partMultiplier) / samplesPerLineUnit;

        return position;
    }

    private void ChangeMarkerFollowingSide()
    {
        //change from total side to main side after side is dead
        _sideToFollow = null;
        // Rebases onto the main timeline: the current delayed main clock becomes SampleTime and
        // the part offset is dropped.
        _markerValues.SampleTime = Singleton<GameController>.Instance.GetDelayedMainPlayerSampleTime();
        _partMultiplier = 0;
    }

    private void UpdateMarkerPosition()
    {
        if (!onLine)
        {
            return;
        }
        
        var target = CalculatePosition();
        // Covers 5 times deltaTime of the remaining gap per frame, about 8% at 60 fps.
        var position = Mathf.Lerp(_myTransform.localPosition.y, target, Time.deltaTime * 5);
        
        _myTransform.localPosition = new Vector3(0f,position,0f);

        // The withdraw test uses the target rather than the eased position, so lagging display
        // does not delay the return.
        if (target < _withdrawPointOnLine)
        {
            ReturnMarker();
        }
    }

    private void DecreaseMultiplier()
    {
        // Each part the main player starts (SongStateChangedToMainPlayer) removes one record length from the marker's offset.
        _partMultiplier--;
    }

    private void OnDestroy()
    {
        StopListeningEvents();
    }

    private static int GetAudioDelayInSamples()
    {
        // Scales the record's sample length by delay over record length; 441000 samples over 10 s
        // with a 0.2 s delay gives 8820.
        return Mathf.RoundToInt(Singleton<RecordBank>.Instance.GetRecordSampleLength() *
                                ((float)MusicController.playerDelaySeconds /
                                 Singleton<RecordBank>.Instance.GetRecordLength()));
    }

    private void MarkerHit()
    {
        _markerHit = true;
        // Runs before ReturnMarker, which moves the transform to the pool origin.
        Singleton<MixingModeController>.Instance.PlaySuccessHitEffect(_myTransform.position,_myTransform.rotation);
        ReturnMarker();
        // Still valid after returning, since ReturnMarker leaves _markerValues intact.
        Singleton<MixingModeController>.Instance.MarkerHit(_markerValues.line);
        EventManager.TriggerEvent(EventManager.Events.MarkerHit);
    }

    /// <summary>
    /// Shows the success effect and returns without reporting a hit or firing MarkerHit.
    /// </summary>
    public void LightUpMarker()
    {
        Singleton<MixingModeController>.Instance.PlaySuccessHitEffect(_myTransform.position,_myTransform.rotation);
        ReturnMarker();
    }

    private void MarkerMissed()
    {
        // Stops a miss being reported for a marker already counted as hit.
        if (_markerHit) {return;}
        ReturnMarker();
        Singleton<MixingModeController>.Instance.MarkerMissed(_markerValues.line);
    }

    private void MyLineHit()
    {
        // this marker missed hitting when it is off the hit zone on her side.
        if (_myTransform.localPosition.y < _bufferPointOnLine && !_inHittingArea)
        {
            MarkerMissed();
        }
        else if (_inHittingArea)
        {
            MarkerHit();
        }
    }

    public void SetInHittingArea()
    {
        // Set externally while the marker overlaps the hit zone; MyLineHit then scores a hit.
        _inHittingArea = true;
    }

    public void SetOutHittingArea()
    {
        // Leaving the zone without having been hit counts as a miss.
        _inHittingArea = false;
        MarkerMissed();
    }

    private void StartListeningEvents()
    {
        EventManager.StartListening(EventManager.Events.SongStateChangedToMainPlayer,DecreaseMultiplier);
        EventManager.StartListening(_eventToListen,MyLineHit);
    }

    /// <summary>
    /// Uses the stored _eventToListen, so it removes exactly the handlers PlaceMarker added;
    /// OnDestroy calls it too.
    /// </summary>
    private void StopListeningEvents()
    {
        EventManager.StopListening(EventManager.Events.SongStateChangedToMainPlayer,DecreaseMultiplier);
        EventManager.StopListening(_eventToListen,MyLineHit);
    }
}
