/*
 * Scrolls two rows of waveform strips, one per player side, in step with that side's playback. A
 * coroutine started in Start runs every frame. For each side whose song state is not Inactive, it
 * divides the delayed sample time by the stored sample length, eases a percentage toward that
 * fraction and moves the row's container left by (multiplier + percentage) strip widths.
 * StartIntro, StartMain and StartOutro change the multiplier and shift the percentage by -1 as
 * each section begins, so the row carries on onto the next strip. DisableWaveForm hides a side's
 * strips and resets it, and every one of these public calls ends with
 * InfoWaveHandler.ArrangeWaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class WaveformHandler : Singleton<WaveformHandler>
{
    /// <summary>
    /// Containers whose anchored x is set to scroll each side's strips.
    /// </summary>
    [SerializeField] private RectTransform _leftWaveRectTransform;
    [SerializeField] private RectTransform _rightWaveRectTransform;

    /// <summary>
    /// Strips that are shown, coloured and hidden together per side; Start reads the width from the
    /// first left strip, so this list must not be empty.
    /// </summary>
    [SerializeField] private List<RectTransform> _leftWaveforms;

    [SerializeField] private List<RectTransform> _rightWaveforms;

    LayoutGroup _leftLayoutGroup;
    LayoutGroup _rightLayoutGroup;


    /// <summary>
    /// Width of one strip, taken from its LayoutElement minWidth; both sides measure position in
    /// these units.
    /// </summary>
    float _waveWidth;
    /// <summary>
    /// Whole strip widths already scrolled past: 0 on a first intro, 1 on a later intro or on main,
    /// and 1 or 2 on the outro.
    /// </summary>
    public float WavePosMultiplierLeft;
    public float WavePosMultiplierRight;

    /// <summary>
    /// Last percentage used to place each row; starting at -1 makes the first frame always place
    /// it, since a zero percentage differs from it.
    /// </summary>
    private float _rightTempPercentage = -1f;
    private float _leftTempPercentage = -1f;

    /// <summary>
    /// Counts intro starts since the last StartMain or DisableWaveForm. Only the first one loads the
    /// sample length and shows and colours the strips.
    /// </summary>
    private int _leftIntroStartedTimes = 0;
    private int _rightIntroStartedTimes = 0;

    /// <summary>
    /// Smoothed playback fraction of the current section, eased toward the actual fraction; it goes
    /// briefly negative after each -1 shift.
    /// </summary>
    float _leftWavePosPercentage;
    public float LeftWavePosPercentage
    {
        get { return _leftWavePosPercentage; }
    }

    float _actualPercentageL;

    float _rightWavePosPercentage;
    public float RightWavePosPercentage
    {
        get { return _rightWavePosPercentage; }
    }

    float _actualPercentageR;

    /// <summary>
    /// Both this and the delay adjustment are 0, so placement reduces to x = (multiplier +
    /// percentage) × width with the row at -x.
    /// </summary>
    private const float _percetageTreshhold = 0f;
    public static float PercetageTreshhold
    {
        get { return _percetageTreshhold; }
    }

    float _delayAdjustment;
    public float DelayAdjustment
    {
        get { return _delayAdjustment; }
    }

    /// <summary>
    /// Loaded only on the first StartIntro since a reset; StartMain and StartOutro keep dividing by
    /// this same length.
    /// </summary>
    private int _leftMusicSampleLength;

    private int _rightMusicSampleLength;

    void Start()
    {
        FetchLayoutGroups();

        // The left strips set the width used for both sides.
        _waveWidth = _leftWaveforms[0].GetComponent<LayoutElement>().minWidth;

        // Disabling both sides here also resets their intro counters and percentages before the
        // coroutine starts.
        DisableWaveForm(Constants.LeftRight.Left);
        DisableWaveForm(Constants.LeftRight.Right);

        _delayAdjustment = GetDelayAdjustment();

        // Calls MoveWaveforms once per frame for as long as this object is active.
        StartCoroutine(CallMoveCoroutine());

    }

    IEnumerator CallMoveCoroutine()
    {
        while (true)
        {
            MoveWaveforms();
            yield return null;
        }
    }

    void FetchLayoutGroups()
    {
        _leftLayoutGroup = _leftWaveRectTransform.GetComponent<LayoutGroup>();
        _rightLayoutGroup = _rightWaveRectTransform.GetComponent<LayoutGroup>();
    }

    public void StartIntro(Constants.LeftRight playerSide, Constants.UpgradeableRecord recordData)
    {
        switch (playerSide)
        {
                case Constants.LeftRight.Right:
                    // Only the first intro since a reset loads the length, sets the multiplier to
                    // 0, and shows and colours the strips; later intros step on to the next strip.
                    if (_rightIntroStartedTimes < 1)
                    {
                        _rightMusicSampleLength = RecordBank.Instance.GetRecordSampleLength();
                        WavePosMultiplierRight = 0f;

                        foreach (RectTransform rightWaveform in _rightWaveforms)
                        {
                            rightWaveform.gameObject.SetActive(true);
                            rightWaveform.GetComponent<SingleWaveform>().SetColor(recordData.Record);
                        }
                    }
                    else
                    {
                        WavePosMultiplierRight = 1f;
                        // With a 500-unit strip, the first intro ends at multiplier 0 and
                        // percentage 0.98, so x is 490. After this step the multiplier is 1 and
                        // the percentage -0.02, which still gives x = 490. A third intro keeps the
                        // multiplier at 1, so x drops from about 990 back to 490.
                        _rightWavePosPercentage = -1f + _rightWavePosPercentage;
                    }
                    
                    _rightIntroStartedTimes++;
                    float rightX = WavePosMultiplierRight * _waveWidth + (_waveWidth * (_rightWavePosPercentage + _percetageTreshhold));
                    // The row is placed immediately instead of waiting for the next frame's move.
                    _rightWaveRectTransform.anchoredPosition = new Vector2(-rightX + _delayAdjustment, 0f);
                    break;

                case Constants.LeftRight.Left:
                    // Same steps as the right side, applied to the left fields.
                    if (_leftIntroStartedTimes < 1)
                    {
                        _leftMusicSampleLength = RecordBank.Instance.GetRecordSampleLength();
                        WavePosMultiplierLeft = 0f;

                        foreach (RectTransform leftWaveform in _leftWaveforms)
                        {
                            leftWaveform.gameObject.SetActive(true);
                            leftWaveform.GetComponent<SingleWaveform>().SetColor(recordData.Record);
                        }
                    }
                    else
                    {
                        WavePosMultiplierLeft = 1f;
                        _leftWavePosPercentage = -1f + _leftWavePosPercentage;
                    }
                    
                    _leftIntroStartedTimes++;
                    float leftX = WavePosMultiplierLeft * _waveWidth + (_waveWidth * (_leftWavePosPercentage + _percetageTreshhold));
                    _leftWaveRectTransform.anchoredPosition = new Vector2(-leftX + _delayAdjustment, 0f);
                    break;

            default:
                throw new System.ArgumentOutOfRangeException("playerSide", playerSide, null);
        }
        
        InfoWaveHandler.Instance.ArrangeWaves(playerSide);
    }

    public void StartMain(Constants.LeftRight playerSide)
    {
        switch (playerSide)
        {
            case Constants.LeftRight.Right:
                WavePosMultiplierRight = 1f;
                // Resetting the counter makes the next StartIntro count as a first one again, so
                // it reloads the length and recolours the strips.
                _rightIntroStartedTimes = 0;
                // Together with multiplier 1, this keeps x unchanged when coming from a first
                // intro, e.g. 0×500 + 0.98×500 = 1×500 − 0.02×500 = 490.
                _rightWavePosPercentage = -1f + _rightWavePosPercentage;
                float rightX = WavePosMultiplierRight * _waveWidth + (_waveWidth * (_rightWavePosPercentage + _percetageTreshhold));
                _rightWaveRectTransform.anchoredPosition = new Vector2(-rightX + _delayAdjustment, 0f);
                break;

            case Constants.LeftRight.Left:
                WavePosMultiplierLeft = 1f;
                _leftIntroStartedTimes = 0;
                _leftWavePosPercentage = -1f + _leftWavePosPercentage;
                float leftX = WavePosMultiplierLeft * _waveWidth + (_waveWidth * (_leftWavePosPercentage + _percetageTreshhold));
                _leftWaveRectTransform.anchoredPosition = new Vector2(-leftX + _delayAdjustment, 0f);
                break;

            default:
                throw new System.ArgumentOutOfRangeException("playerSide", playerSide, null);
        }

        InfoWaveHandler.Instance.ArrangeWaves(playerSide);
    }

    public void StartOutro(Constants.LeftRight playerSide)
    {
        switch (playerSide)
        {
            case Constants.LeftRight.Right:
                // When synced, the multiplier goes from main's 1 to 2, so the -1 shift keeps x
                // continuous; when not synced it stays at 1 and the row moves back one strip
                // width.
                WavePosMultiplierRight = GameController.Instance.PlayersSynced ? 2 : 1;
                _rightWavePosPercentage = -1f + _rightWavePosPercentage;
                float rightX = WavePosMultiplierRight * _waveWidth + (_waveWidth * (_rightWavePosPercentage + _percetageTreshhold));
                _rightWaveRectTransform.anchoredPosition = new Vector2(-rightX + _delayAdjustment, 0f);
                break;

            case Constants.LeftRight.Left:
                WavePosMultiplierLeft = GameController.Instance.PlayersSynced ? 2 : 1;
                _leftWavePosPercentage = -1f + _leftWavePosPercentage;
                float leftX = WavePosMultiplierLeft * _waveWidth + (_waveWidth * (_leftWavePosPercentage + _percetageTreshhold));
                _leftWaveRectTransform.anchoredPosition = new Vector2(-leftX + _delayAdjustment, 0f);
                break;

            default:
                throw new System.ArgumentOutOfRangeException("playerSide", playerSide, null);
        }

        InfoWaveHandler.Instance.ArrangeWaves(playerSide);
    }

    public void DisableWaveForm(Constants.LeftRight playerSide)
    {
        switch (playerSide)
        {
            case Constants.LeftRight.Right:
                _rightIntroStartedTimes = 0;
                foreach (RectTransform rightWaveform in _rightWaveforms)
                {
                    rightWaveform.gameObject.SetActive(false);
                    // A zero percentage with multiplier 0 places the next first intro at x = 0.
                    _rightWavePosPercentage = 0;
                }

                break;
            case Constants.LeftRight.Left:
                _leftIntroStartedTimes = 0;
                foreach (RectTransform leftWaveform in _leftWaveforms)
                {
                    leftWaveform.gameObject.SetActive(false);
                    _leftWavePosPercentage = 0;
                }

                break;
            default:
                throw new System.ArgumentOutOfRangeException("playerSide", playerSide, null);
        }
        
        // Left is the default when MainPlayer is neither Right nor Left; the rearrangement follows
        // the main player, not the side just disabled.
        Constants.LeftRight mainPlayerSide = Constants.LeftRight.Left; 
        if (GameController.Instance.MainPlayer == Constants.MainPlayer.Right)
        {
            mainPlayerSide = Constants.LeftRight.Right;
        }
        else if (GameController.Instance.MainPlayer == Constants.MainPlayer.Left)
        {
            mainPlayerSide = Constants.LeftRight.Left;
        }
        
        InfoWaveHandler.Instance.ArrangeWaves(mainPlayerSide);
    }

    void MoveWaveforms()
    {
        // Inactive sides are skipped, so their rows stay where they were last placed.
        if (GameController.Instance.LeftPlayerSongState != Constants.SongState.Inactive)
        {
            // For example, a delayed sample time of 22050 over a length of 44100 gives 0.5.
            _actualPercentageL = (float)MusicController.Instance.GetDelayedLeftPlayerSampleTime() / _leftMusicSampleLength;
            // Each frame closes 9 × deltaTime of the gap, about 15% at 60 fps; once deltaTime
            // exceeds 1/9 s, Lerp clamps and the value snaps to the actual fraction.
            _leftWavePosPercentage = Mathf.Lerp(_leftWavePosPercentage, _actualPercentageL, Time.deltaTime * 9);

            // The row is written only when the smoothed value has changed since the last write.
            if (Mathf.Abs(_leftWavePosPercentage - _leftTempPercentage) > 0)
            {
                _leftTempPercentage = _leftWavePosPercentage;
                float leftX = WavePosMultiplierLeft * _waveWidth + (_waveWidth * (_leftWavePosPercentage + _percetageTreshhold));
                _leftWaveRectTransform.anchoredPosition = new Vector2(-leftX + _delayAdjustment, 0f);
            }
        }

        if (GameController.Instance.RightPlayerSongState != Constants.SongState.Inactive)
        {
            // Same smoothing and conditional placement as the left side, using the right fields.
            _actualPercentageR = (float)MusicController.Instance.GetDelayedRightPlayerSampleTime() / _rightMusicSampleLength;
            _rightWavePosPercentage = Mathf.Lerp(_rightWavePosPercentage, _actualPercentageR, Time.deltaTime * 9);

            if (Mathf.Abs(_rightWavePosPercentage - _rightTempPercentage) > 0)
            {
                _rightTempPercentage = _rightWavePosPercentage;
                float rightX = WavePosMultiplierRight * _waveWidth + (_waveWidth * (_rightWavePosPercentage + _percetageTreshhold));
                _rightWaveRectTransform.anchoredPosition = new Vector2(-rightX + _delayAdjustment, 0f);
            }
        }
    }

    float GetDelayAdjustment()
    {
        // Returns the zero threshold, so the delay adjustment adds nothing to any x position.
        return WaveformHandler.PercetageTreshhold;
    }
}
