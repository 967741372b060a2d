/*
 * Runs one DJ gig: it manages two vinyl decks, a crossfader, a countdown timer and the end-of-gig
 * rewards. Start loads the gig setup, spawns records and dancers, and sets up mixing mode. A
 * record dragged onto a deck passes through CheckVinylDraggedOnPlayer and then StartLeftPlayer or
 * StartRightPlayer. Those play the track, pick the main player through HandleMainPlayer, and enter
 * mixing mode when the other deck is already playing. The first record placed while idle fades the
 * crossfader to its side and starts the timer, scoring and dancers. Decks report their song state
 * back through ReportSongState. When the timer runs out, EndGig turns the score into stars, fame
 * and cash, then saves and shows them.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Debug = UnityEngine.Debug;

/// <summary>
/// Holds the gig state that other systems query through the read-only properties and the Get
/// methods. It changes that state only from deck placement, song-state reports, crossfader moves
/// and the timer.
/// </summary>
public class GameController : Singleton<GameController>
{
    //REFERECES OF GAMEOBJECTS
    [Header("GameObjects")]
    public VinylPlayerHandler RightVinylPlayer;
    public VinylPlayerHandler LeftVinylPlayer;
    public MixerObjectHandler mixer;
    [SerializeField] private SleekRender.SleekRenderPostProcess mainCameraPostProcess;

    [Header("Gameplay Variables")]
    //PLAYERS
    [SerializeField] private Constants.MainPlayer _mainPlayer;
    [SerializeField] private Constants.SongState _rightPlayersSongState;
    [SerializeField] private Constants.SongState _leftPlayersSongState;
    [SerializeField] private bool _playersSynced;
    //CROSSFADER
    [SerializeField] private Constants.CrossFaderState _crossFaderState;

    //GIG TIMER
    private Constants.CrossFaderState _lastCrossSide;
    /// <summary>
    /// Holds the full gig length, built from the setup's GigTime in seconds by InitializeEvent.
    /// </summary>
    private TimeSpan _gigDurationTimeSpan;
    /// <summary>
    /// Holds the elapsed gig time, which GigTimerLoop adds to only on frames that are not paused or
    /// tutorial-frozen.
    /// </summary>
    private TimeSpan _gigCurrentDuration;
    [SerializeField] private bool _gamePaused;
    //GAME END
    private bool _gigEnded;
    private bool _tutorialMode;
    private Constants.UpgradeableRecord _latestRecordOnDeck;
    private const float CrossFaderGodhandWaitTime = 2f;
    private bool _godhandActive;
    /// <summary>
    /// One-shot flag so the timer text turns red only once per gig.
    /// </summary>
    private bool _endCountdownShown;

    public Constants.MainPlayer MainPlayer
    {
        get { return _mainPlayer; }
        // Setting Right or Left also points the DancingBarHandler at that deck's koreographer.
        // Setting Idle changes only the field.
        private set
        {
            _mainPlayer = value;
            switch (value)
            {
                case Constants.MainPlayer.Idle:
                    break;
                case Constants.MainPlayer.Right:
                    Singleton<DancingBarHandler>.Instance.UpdateBeatListening(Singleton<MusicController>.Instance.RightKoreographer);
                    break;
                case Constants.MainPlayer.Left:
                    Singleton<DancingBarHandler>.Instance.UpdateBeatListening(Singleton<MusicController>.Instance.LeftKoreographer);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("value", value, null);
            }
        }
    }

    public Constants.SongState RightPlayerSongState
    {
        get { return _rightPlayersSongState; }
        private set { _rightPlayersSongState = value; }
    }

    public Constants.SongState LeftPlayerSongState
    {
        get { return _leftPlayersSongState; }
        private set { _leftPlayersSongState = value; }
    }

    public bool PlayersSynced
    {
        get { return _playersSynced; }
        set { _playersSynced = value; }
    }

    public Constants.CrossFaderState CrossFaderState
    {
        get { return _crossFaderState; }
        private set { _crossFaderState = value; }
    }

    public bool GamePaused
    {
        get { return _gamePaused; }
        private set { _gamePaused = value; }
    }

    /// <summary>
    /// Gives the right clip's position as a beat count: the beat time of its latest sample time,
    /// rounded half away from zero, so 12.5 gives 13 rather than 12. It reads
    /// CurrentRightKoreography without a null check, so a clip must be loaded.
    /// </summary>
    public static int RightClipBeatCount()
    {
        SonicBloom.Koreo.Koreography koreography = Singleton<MusicController>.Instance.CurrentRightKoreography;
        return (int) Math.Round(koreography.GetBeatTimeFromSampleTime(koreography.GetLatestSampleTime(), 1),
            MidpointRounding.AwayFromZero);
    }

    public static int LeftClipBeatCount()
    {
        SonicBloom.Koreo.Koreography koreography = Singleton<MusicController>.Instance.CurrentLeftKoreography;
        return (int) Math.Round(koreography.GetBeatTimeFromSampleTime(koreography.GetLatestSampleTime(), 1),
            MidpointRounding.AwayFromZero);
    }

    public bool GigEnded
    {
        get { return _gigEnded; }
    }

    public bool TutorialMode
    {
        get { return _tutorialMode; }
    }

    /// <summary>
    /// Is false when no MixingModeController instance exists, so decks can still be loaded without
    /// one.
    /// </summary>
    public bool MixingMode
    {
        get
        {
            return Singleton<MixingModeController>.Instance != null &&
                   Singleton<MixingModeController>.Instance.MixingModeOn;
        }
    }

    public Constants.UpgradeableRecord LatestRecordOnDeck
    {
        get { return _latestRecordOnDeck; }
    }

    /// <summary>
    /// Order matters. The gig setup must be loaded before InitializeEvent reads GigTime and before
    /// anything is spawned. The tutorial flag is read last, from the same setup.
    /// </summary>
    private void Start()
    {
        Singleton<GigInitials>.Instance.LoadGigSetup();

        InitializeEvent();

        SpawnRecords();

        Singleton<DancerController>.Instance.SpawnDancers();

        Singleton<MixingModeController>.Instance.InitializeMixingMode();

        Singleton<LoadingUiHandler>.Instance.Hide();

        CheckForTutorialGig();
    }

    private void OnEnable()
    {
        RegisterKoreographyEvents();
    }

    private void OnDisable()
    {
         UnregisterKoreographyEvents();
    }

    /// <summary>
    /// Reports an early exit only when EndGig never ran, so leaving the scene after a finished gig
    /// is not counted.
    /// </summary>
    private void OnDestroy()
    {
        if(!_gigEnded)
        Singleton<AnalyticsHandler>.Instance.PrematureGigExit(Singleton<GigInitials>.Instance.GigSetup);
    }

    private void InitializeEvent()
    {
        _gigDurationTimeSpan = TimeSpan.FromSeconds(Singleton<GigInitials>.Instance.GigSetup.GigTime);

        // Turns the camera post-processing on or off from the bloom graphics setting.
        mainCameraPostProcess.enabled = Singleton<GraphicSettingsHandler>.Instance.BloomEnabled;
    }

    //this gets called when a vinyl is dragged on the stage
    //so results of placement is handled here. does NOT have anything to do with dragging it
    public bool CheckVinylDraggedOnPlayer(Constants.UpgradeableRecord recordData)
    {
        // Here recordLoaded only means that the pointer is over one of the decks. The left deck is
        // checked first, so it wins if both report the pointer.
        bool recordLoaded = LeftVinylPlayer.MouseOverMe || RightVinylPlayer.MouseOverMe;

        if (!recordLoaded)
        {
            return false;
        }

        if (LeftVinylPlayer.MouseOverMe)
        {
            // The result becomes false when the deck is occupied or mixing mode is on. The caller
            // can then treat the drop as rejected.
            recordLoaded = StartLeftPlayer(recordData);
        }
        else if (RightVinylPlayer.MouseOverMe)
        {
            recordLoaded = StartRightPlayer(recordData);
        }


        return recordLoaded;
    }

    /// <summary>
    /// Refuses when this deck already holds a song or mixing mode is running, and returns true only
    /// when the record was loaded. The steps run in order: animation, playback, then main-player
    /// handling, which may start the gig, then mixing mode.
    /// </summary>
    private bool StartRightPlayer(Constants.UpgradeableRecord recordData)
    {
        if (RightPlayerSongState != Constants.SongState.Empty ||
            MixingMode)
        {
            return false;
        }

        RightVinylPlayer.StartPlayAnimation( recordData);

        PlaySelectedTrack(recordData, Constants.LeftRight.Right);

        HandleMainPlayer(Constants.LeftRight.Right);

        // Mixing mode starts only when the opposite deck is in Intro, Main or Outro. An empty
        // opposite deck means this is a solo load.
        switch (LeftPlayerSongState)
        {
            case Constants.SongState.Intro:
            case Constants.SongState.Main:
            case Constants.SongState.Outro:
                Singleton<MixingModeController>.Instance.StartMixingMode();
                break;
            case Constants.SongState.Empty:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        Singleton<AnalyticsHandler>.Instance.RecordLoadedToPlayer();

        // Stored before the event fires, so listeners can read LatestRecordOnDeck inside the
        // handler.
        _latestRecordOnDeck = recordData;

        EventManager.TriggerEvent(EventManager.Events.RecordPlacedToDeck);

        return true;
    }

    /// <summary>
    /// Mirror of StartRightPlayer for the left deck; the same occupancy and mixing-mode rules
    /// apply.
    /// </summary>
    private bool StartLeftPlayer(Constants.UpgradeableRecord recordData)
    {
        if (LeftPlayerSongState != Constants.SongState.Empty ||
            MixingMode)
        {
            return false;
        }

        LeftVinylPlayer.StartPlayAnimation(recordData);

        PlaySelectedTrack(recordData, Constants.LeftRight.Left);

        HandleMainPlayer(Constants.LeftRight.Left);

        switch (RightPlayerSongState)
        {
            case Constants.SongState.Intro:
            case Constants.SongState.Main:
            case Constants.SongState.Outro:
                Singleton<MixingModeController>.Instance.StartMixingMode();
                break;
            case Constants.SongState.Empty:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        Singleton<AnalyticsHandler>.Instance.RecordLoadedToPlayer();

        _latestRecordOnDeck = recordData;

        EventManager.TriggerEvent(EventManager.Events.RecordPlacedToDeck);

        return true;
    }

    /// <summary>
    /// Stores the reported state first, so that HandleMainPlayer below sees the new Empty value.
    /// Any non-empty state raises one of two events, depending on whether the reporting deck is the
    /// main player.
    /// </summary>
    public void ReportSongState(Constants.LeftRight leftRightPlayer, Constants.SongState songStateToReport)
    {
        switch (leftRightPlayer)
        {
            case Constants.LeftRight.Right:
                RightPlayerSongState = songStateToReport;
                if (songStateToReport != Constants.SongState.Empty)
                {
                    EventManager.TriggerEvent(_mainPlayer == Constants.MainPlayer.Right
                        ? EventManager.Events.SongStateChangedToMainPlayer
                        : EventManager.Events.SongStateChangedBySlavePlayer);
                }
                break;
            case Constants.LeftRight.Left:
                LeftPlayerSongState = songStateToReport;
                if (songStateToReport != Constants.SongState.Empty)
                {
                    EventManager.TriggerEvent(_mainPlayer == Constants.MainPlayer.Left
                        ? EventManager.Events.SongStateChangedToMainPlayer
                        : EventManager.Events.SongStateChangedBySlavePlayer);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("leftRightPlayer", leftRightPlayer, null); 
        }

        // Only Empty has side effects. The main role passes to the other deck, sync and the dancer
        // flag are cleared, and the emptied deck's animation stops.
        switch (songStateToReport)
        {
            case Constants.SongState.Empty:
                switch (leftRightPlayer)
                {
                    case Constants.LeftRight.Right:
                        // Example: the right deck is main and reports Empty.
                        // _rightPlayersSongState is already Empty, so HandleMainPlayer switches
                        // MainPlayer to Left.
                        HandleMainPlayer(Constants.LeftRight.Left);
                        _playersSynced = false;
                        DancersAffected = false;
                        RightVinylPlayer.StopPlayAnimation();
                        break;
                    case Constants.LeftRight.Left:
                        HandleMainPlayer(Constants.LeftRight.Right);
                        _playersSynced = false;
                        DancersAffected = false;
                        LeftVinylPlayer.StopPlayAnimation();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("leftRightPlayer", leftRightPlayer, null);
                }
                break;
            case Constants.SongState.Intro:
                break;
            case Constants.SongState.Main:
                break;
            case Constants.SongState.Outro:
                break;
            default:
                throw new ArgumentOutOfRangeException("songStateToReport", songStateToReport, null);
        }
    }


    /// <summary>
    /// Cleared when a deck empties and after dancers are affected at gig start.
    /// </summary>
    public bool DancersAffected;
    private bool _endWarningShown;

    /// <summary>
    /// From Idle, the given side becomes main and the gig begins. Once a deck is main, the argument
    /// is ignored and the main role moves only if the current main deck is empty. MainPlayerChanged
    /// fires on every call, even when nothing changed.
    /// </summary>
    private void HandleMainPlayer(Constants.LeftRight leftRight)
    {
        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
            {
                Constants.UpgradeableRecord recordToAffectDancers;

                switch (leftRight)
                {
                    case Constants.LeftRight.Right:
                        // Fades the crossfader before MainPlayer is set, so the first deck is
                        // audible as the gig begins.
                        CrossFaderTo(Constants.CrossFaderState.Right);
                        MainPlayer = Constants.MainPlayer.Right;
                        recordToAffectDancers = Singleton<MusicController>.Instance.RightVinylPlayerRecordData;
                        RightVinylPlayer.RunAffectIndications();
                        break;
                    case Constants.LeftRight.Left:
                        CrossFaderTo(Constants.CrossFaderState.Left);
                        MainPlayer = Constants.MainPlayer.Left;
                        recordToAffectDancers = Singleton<MusicController>.Instance.LeftVinylPlayerRecordData;
                        LeftVinylPlayer.RunAffectIndications();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("leftRight", leftRight, null);
                }

                // BeginGig is reached only from Idle, and MainPlayer never returns to Idle in this
                // class, so the timer coroutine starts at most once.
                BeginGig();
                Singleton<DancerController>.Instance.AffectDancers(recordToAffectDancers);

                DancersAffected = false;
            }
                break;
            case Constants.MainPlayer.Right:
                if (_rightPlayersSongState == Constants.SongState.Empty) MainPlayer = Constants.MainPlayer.Left;
                break;
            case Constants.MainPlayer.Left:
                if (_leftPlayersSongState == Constants.SongState.Empty) MainPlayer = Constants.MainPlayer.Right;
                break;
        }

        MainPlayerChanged();
    }

    /// <summary>
    /// Raises the mixer-hit event and logs a crossfader tap for analytics.
    /// </summary>
    public void MixerObjectClicked()
    {
        EventManager.TriggerEvent(EventManager.Events.MixerHit);
        Singleton<AnalyticsHandler>.Instance.CrossfaderTapped();
    }

    /// <summary>
    /// Ignored once the gig has ended. Each move updates both the audio mix (MusicController) and
    /// the on-screen handle (CrossFaderHandler).
    /// </summary>
    public void CrossFaderTo(Constants.CrossFaderState crossFaderState)
    {
        if(_gigEnded) return;
        switch (crossFaderState)
        {
            case Constants.CrossFaderState.Middle:
                _crossFaderState = Constants.CrossFaderState.Middle;
                Singleton<MusicController>.Instance.FadeToMiddle();
                Singleton<CrossFaderHandler>.Instance.FadeToMiddle();
                break;
            case Constants.CrossFaderState.Left:
                _crossFaderState = Constants.CrossFaderState.Left;
                Singleton<MusicController>.Instance.FadeToLeft();
                Singleton<CrossFaderHandler>.Instance.FadeToLeft();
                _lastCrossSide = _crossFaderState;
                break;
            case Constants.CrossFaderState.Right:
                _crossFaderState = Constants.CrossFaderState.Right;
                Singleton<MusicController>.Instance.FadeToRight();
                Singleton<CrossFaderHandler>.Instance.FadeToRight();
                _lastCrossSide = _crossFaderState;
                break;
            default:
                throw new ArgumentOutOfRangeException("crossFaderState", crossFaderState, null);
        }
    }

    private void SpawnRecords()
    {
        Singleton<RecordBagHandler>.Instance.SpawnRecords();
    }

    private void PlaySelectedTrack(Constants.UpgradeableRecord recordData, Constants.LeftRight leftOrRightPlayer)
    {
        Singleton<MusicController>.Instance.PlaySelectedTrack(recordData, leftOrRightPlayer);
    }

    /// <summary>
    /// Returns null when no deck is main yet.
    /// </summary>
    public Constants.LeftRight? GetMainPlayerSide()
    {
        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
                return null;
            case Constants.MainPlayer.Right:
                return Constants.LeftRight.Right;
            case Constants.MainPlayer.Left:
                return Constants.LeftRight.Left;
            default:
                return null;
        }
    }

    /// <summary>
    /// While Idle, this falls back to the right deck's beat count instead of failing.
    /// </summary>
    public int GetBeatCountFromActivePlayer()
    {
        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
            case Constants.MainPlayer.Right:
                return RightClipBeatCount();
            case Constants.MainPlayer.Left:
                return LeftClipBeatCount();
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Returns null while Idle, so callers must check before registering or reading.
    /// </summary>
    public SonicBloom.Koreo.Koreographer GetMainPlayerKoreographer()
    {
        SonicBloom.Koreo.Koreographer mainKoreographer = null;

        switch (MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                mainKoreographer = Singleton<MusicController>.Instance.RightKoreographer;
                break;
            case Constants.MainPlayer.Left:
                mainKoreographer = Singleton<MusicController>.Instance.LeftKoreographer;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return mainKoreographer;
    }

    /// <summary>
    /// Returns 0 while Idle.
    /// </summary>
    public int GetDelayedMainPlayerSampleTime()
    {
        int time = 0;

        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                time = Singleton<MusicController>.Instance.GetDelayedRightPlayerSampleTime();
                break;
            case Constants.MainPlayer.Left:
                time = Singleton<MusicController>.Instance.GetDelayedLeftPlayerSampleTime();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return time;
    }

    /// <summary>
    /// Returns -1 while Idle, so callers can tell "no main deck" apart from sample time 0.
    /// </summary>
    public int GetNotDelayedMainPlayerSampleTime()
    {
        Constants.LeftRight leftOrRightPlayer;
        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
                return -1;
            case Constants.MainPlayer.Right:
                leftOrRightPlayer = Constants.LeftRight.Right;
                break;
            case Constants.MainPlayer.Left:
                leftOrRightPlayer = Constants.LeftRight.Left;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return Singleton<MusicController>.Instance.GetNotDelayedPlayerSampleTime(leftOrRightPlayer);
    }

    /// <summary>
    /// Reports Empty while Idle, the same as an empty main deck.
    /// </summary>
    public Constants.SongState GetMainPlayerSongState()
    {
        var mainPlayerSongState = Constants.SongState.Empty;

        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                mainPlayerSongState = _rightPlayersSongState;
                break;
            case Constants.MainPlayer.Left:
                mainPlayerSongState = _leftPlayersSongState;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return mainPlayerSongState;
    }

    private void MainPlayerChanged()
    {
        EventManager.TriggerEvent(EventManager.Events.MainPlayerChanged);
    }


    /// <summary>
    /// When the decks are not synced, only the main deck's record counts. When they are synced, the
    /// crossfader decides. Middle accepts a match on either record, and a side checks only that
    /// side's record. Example: synced, crossfader in the middle, the right record lacks the colour
    /// and the left has it, so the result is true.
    /// </summary>
    public bool CompareToAudibleRecordColor(Constants.RecordAndDancerColors colorToCompare)
    {
        RecordCommonScriptableObject recordToCheck;
        if (!_playersSynced)
        {
            switch (_mainPlayer)
            {
                case Constants.MainPlayer.Idle:
                    return false;
                case Constants.MainPlayer.Right:
                    recordToCheck = Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record;  
                    break;
                case Constants.MainPlayer.Left:
                    recordToCheck = Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record;
                    break;
                default:
                    return false;
            }
        }
        else
        {
            switch (_crossFaderState)
            {
                case Constants.CrossFaderState.Middle:
                    if (Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record.ContainsColor(
                        colorToCompare))
                    {
                        return true;
                    }

                    if (Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record.ContainsColor(
                        colorToCompare))
                    {
                        return true;
                    }

                    return false;
                case Constants.CrossFaderState.Right:
                    recordToCheck = Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record;
                    break;
                case Constants.CrossFaderState.Left:
                    recordToCheck = Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record;
                    break;
                default:
                    return false;
            }
        }

        return recordToCheck.ContainsColor(colorToCompare);
    }

    /// <summary>
    /// First shows the full duration. Then, on each frame after the yield, it adds Time.deltaTime
    /// unless the game is paused or a tutorial holds the timer. It refreshes the remaining-time
    /// text and checks the two warning thresholds. When the elapsed time reaches the duration, the
    /// loop exits and EndGig runs.
    /// </summary>
    private IEnumerator GigTimerLoop()
    {
        var formattedTimeString = _gigDurationTimeSpan.GetTimeMinutesSecondsAsString();
        Singleton<GigUiHandler>.Instance.SetGigTimeText(formattedTimeString);

        while (_gigCurrentDuration < _gigDurationTimeSpan)
        {
            yield return null;
            if (!GamePaused)
            {
                // In tutorial mode the timer stays frozen until tutorialAllowTimer is set.
                if(_tutorialMode && !tutorialAllowTimer) continue;
                
                _gigCurrentDuration = _gigCurrentDuration.Add(TimeSpan.FromSeconds(Time.deltaTime));
                // Remaining time is duration minus elapsed. Example: a 90 s gig after 82.5 s shows
                // what is left of 7.5 s.
                formattedTimeString = (_gigDurationTimeSpan - _gigCurrentDuration).GetTimeMinutesSecondsAsString();

                Singleton<GigUiHandler>.Instance.SetGigTimeText(formattedTimeString);

                EndWarning();
                EndingCountdown();
            }
        }

        EndGig();
    }

    /// <summary>
    /// Turns the timer text red once, when 6 seconds or less remain.
    /// </summary>
    private void EndingCountdown()
    {
        if(_endCountdownShown) return;
        if(!(_gigDurationTimeSpan.Subtract(_gigCurrentDuration).TotalSeconds <= 6)) return;
        
        _endCountdownShown = true;
        Singleton<GigUiHandler>.Instance.SetGigTimerTextRed();
    }
    
    /// <summary>
    /// Shows the announcement once, as soon as 11 seconds or less remain.
    /// </summary>
    private void EndWarning()
    {
        if(_endWarningShown) return;
        if(!(_gigDurationTimeSpan.Subtract(_gigCurrentDuration).TotalSeconds <= 11)) return;
        
        _endWarningShown = true;
        Singleton<GigUiHandler>.Instance.ShowTimerAnnounce("10 seconds left");
    }

    /// <summary>
    /// Starts the timer coroutine, scoring and the analytics gig-start event together.
    /// </summary>
    private void BeginGig()
    {
        StartCoroutine(GigTimerLoop());
        Singleton<ScoreSystem>.Instance.StartScoring();
        Singleton<AnalyticsHandler>.Instance.GigStart(Singleton<GigInitials>.Instance.GigSetup);
    }

    /// <summary>
    /// Does nothing in tutorial mode. Setting Time.timeScale to 0 also stops Time.deltaTime-driven
    /// updates such as the gig timer.
    /// </summary>
    private void PauseGig()
    {
        if (_tutorialMode) return;
        GamePaused = true;
        Time.timeScale = 0;
        Singleton<MusicController>.Instance.PauseMusic();
        Singleton<MixingModeController>.Instance.GamePaused();
    }

    public void ContinueGig()
    {
        GamePaused = false;
        Time.timeScale = 1;
        // MusicController may already be gone when the scene is tearing down, hence the null
        // check.
        if (Singleton<MusicController>.Instance != null) Singleton<MusicController>.Instance.UnpauseMusic();
        Singleton<MixingModeController>.Instance.GameResumed();
    }

    /// <summary>
    /// Resets timeScale first, because a pause leaves it at 0 and that setting would carry into the
    /// loaded scene. It saves the index-0 fame and cash rewards with no gig result, then loads
    /// scene 0.
    /// </summary>
    public void ExitGig()
    {
        Time.timeScale = 1;
        Singleton<GameDataHandler>.Instance.SaveGig(
            Singleton<GigInitials>.Instance.GigSetup.FameFromStars[0],
            Singleton<GigInitials>.Instance.GigSetup.CashFromStars[0], null);
        Singleton<SceneLoader>.Instance.LoadScene(0);
    }

    private void EndGig()
    {
        // Set first so CrossFaderTo ignores further moves and OnDestroy does not report an early
        // exit.
        _gigEnded = true;
        Singleton<GigUiHandler>.Instance.ShowMiddleStayInText("Event", "Completed", 0f);
        Singleton<ScoreSystem>.Instance.StopScoring();

        var gigResult = new GigData
        {
            ClubId = Singleton<GigInitials>.Instance.GigSetup.ClubSetup.ClubId,
            GigId = Singleton<GigInitials>.Instance.GigSetup.GigId,
            LevelId = Singleton<GigInitials>.Instance.GigSetup.LevelId,
            Score = Singleton<ScoreSystem>.Instance.RoundedScore,
            Stars = GetStars(Singleton<ScoreSystem>.Instance.RoundedScore),
            ApiVersion = Singleton<DatabaseHandler>.Instance.ApiVersion
        };

        // Total cash is score / 100 plus the star bonus. Example: score 12345 with 2 stars gives
        // 123 + CashFromStars[2].
        var famePoints = GetFame(gigResult.Stars);
        var extraCash = GetCashFromStars(gigResult.Stars);
        var normalCash = GetCashFromScore(gigResult.Score);

        // Progress is saved only when LevelId is above 0. A highscore is posted only when the save
        // returned data.
        if (gigResult.LevelId > 0)
        {
            var savedData = Singleton<GameDataHandler>.Instance.SaveGig(famePoints, normalCash + extraCash, gigResult);

            if (savedData != null)
                Singleton<DatabaseHandler>.Instance.PostHighscore(savedData,
                    Singleton<GigInitials>.Instance.DifficultyLevel, Singleton<GigInitials>.Instance.GigSetup);
        }

        SimpleMenu<GigEndingMenu>.Show();
        Menu<GigEndingMenu>.Instance.PresentGigStats(gigResult, normalCash, extraCash, famePoints);

        Singleton<MusicController>.Instance.EndGig();
        Singleton<MixingModeController>.Instance.GigEnd();
        Singleton<AnalyticsHandler>.Instance.GigEnd(gigResult, normalCash + extraCash, famePoints);
        EventManager.TriggerEvent(EventManager.Events.GigEnded);
    }

    //USES BY RECORD BAGS
    public void FlashMixer(float waitBefore, float durationSeconds)
    {
    }


    /// <summary>
    /// Flashes whichever deck is not the main player, and does nothing while Idle.
    /// </summary>
    public void FlashSecondaryPlayer(float waitBefore, float durationSeconds)
    {
        switch (_mainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                LeftVinylPlayer.FlashPlayer(waitBefore, durationSeconds);
                break;
            case Constants.MainPlayer.Left:
                RightVinylPlayer.FlashPlayer(waitBefore, durationSeconds);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void FlashBags(float waitSeconds, float durationSeconds)
    {
        Singleton<RecordBagHandler>.Instance.FlashRecordBags(waitSeconds, durationSeconds);
    }

    /// <summary>
    /// Index 0 of StarRequirements is not read. Indices 1 to 3 give 0 to 3 stars. Index 4 raises
    /// the result to 4 only on Normal or Hard, and index 5 raises it to 5 only on Hard. Example,
    /// with thresholds 100/200/300/400/500: score 450 gives 4 on Normal and 3 on any other
    /// difficulty except Hard. Score 550 gives 5 on Hard and 4 on Normal.
    /// </summary>
    private static int GetStars(int score)
    {
        int stars;
        if (score < Singleton<GigInitials>.Instance.GigSetup.StarRequirements[1]) stars = 0;
        else if (score < Singleton<GigInitials>.Instance.GigSetup.StarRequirements[2]) stars = 1;
        else if (score < Singleton<GigInitials>.Instance.GigSetup.StarRequirements[3]) stars = 2;
        else stars = 3;

        if (score >= Singleton<GigInitials>.Instance.GigSetup.StarRequirements[4])
        {
            if (Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Normal ||
                Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard)
            {
                stars = 4;
            }
        }

        if (score >= Singleton<GigInitials>.Instance.GigSetup.StarRequirements[5] &&
            Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard)
        {
            stars = 5;
        }

        return stars;
    }

    private static int GetFame(int stars)
    {
        // The stars value indexes the array directly, so FameFromStars needs an entry for every
        // reachable star count, up to index 5.
        return Singleton<GigInitials>.Instance.GigSetup.FameFromStars[stars];
    }

    private static int GetCashFromStars(int stars)
    {
        return Singleton<GigInitials>.Instance.GigSetup.CashFromStars[stars];
    }

    private static int GetCashFromScore(int score)
    {
        // Integer division, so 199 points give 1 cash and 99 give 0.
        return score / 100;
    }


    public void PauseButtonClicked()
    {
        PauseGig();
    }

    public void PauseContinueButtonClicked()
    {
        ContinueGig();
    }

    /// <summary>
    /// Registration is deferred to a coroutine, because MusicController and its koreographers may
    /// not exist yet in OnEnable.
    /// </summary>
    private void RegisterKoreographyEvents()
    {
        StartCoroutine(WaitForKoreographerInit());
    }

    /// <summary>
    /// Yields one frame at a time until MusicController exists, then until both koreographers
    /// exist, and then ends.
    /// </summary>
    private IEnumerator WaitForKoreographerInit()
    {

        while (Singleton<MusicController>.Instance == null)
        {
            yield return null;
        }
        
        while (Singleton<MusicController>.Instance.RightKoreographer == null ||
               Singleton<MusicController>.Instance.LeftKoreographer == null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Removes every koreography event registration this component holds on both koreographers. It
    /// assumes MusicController and both koreographers still exist when the component is disabled.
    /// </summary>
    private void UnregisterKoreographyEvents()
    {
        Singleton<MusicController>.Instance.RightKoreographer.UnregisterForAllEvents(this);
        Singleton<MusicController>.Instance.LeftKoreographer.UnregisterForAllEvents(this);
    }

    public void SetTutorialMode()
    {
        _tutorialMode = true;
    }

    private void CheckForTutorialGig()
    {
        // Runs at the end of Start and overwrites the flag from the gig setup, so a
        // SetTutorialMode call made before Start does not last.
        _tutorialMode = Singleton<GigInitials>.Instance.GigSetup.isTutorial;
    }

    /// <summary>
    /// Works only in tutorial mode. It skips the pointer-over check but keeps the occupancy and
    /// mixing-mode checks of StartRightPlayer and StartLeftPlayer, and it discards their result.
    /// </summary>
    public void TutorialPlaceRecordOnDeck(Constants.UpgradeableRecord record, Constants.LeftRight side)
    {
        if (!_tutorialMode) return;
        switch (side)
        {
            case Constants.LeftRight.Right:
                StartRightPlayer(record);
                break;
            case Constants.LeftRight.Left:
                StartLeftPlayer(record);
                break;
            default:
                throw new ArgumentOutOfRangeException("side", side, null);
        }
    }

    /// <summary>
    /// Unlike PauseGig, this also works in tutorial mode, and it does not tell MixingModeController
    /// about the pause.
    /// </summary>
    public void TutorialPauseGig()
    {
        GamePaused = true;
        Time.timeScale = 0;
        Singleton<MusicController>.Instance.PauseMusic();
    }

    public void EndTutorialMode()
    {
        _tutorialMode = false;
    }

    /// <summary>
    /// Read by GigTimerLoop: while tutorial mode is on, the timer advances only when this is true.
    /// </summary>
    public bool tutorialAllowTimer;

    /// <summary>
    /// Blocks taps on the mixer and on both decks together; TutorialEnableTappingDecks undoes it.
    /// </summary>
    public void TutorialDisableTappingDecks()
    {
        mixer.DisableClick();
        LeftVinylPlayer.DisableClick();
        RightVinylPlayer.DisableClick();
    }

    public void TutorialEnableTappingDecks()
    {
        mixer.EnableClick();
        LeftVinylPlayer.EnableClick();
        RightVinylPlayer.EnableClick();
    }
}
