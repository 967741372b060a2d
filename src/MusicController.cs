/*
 * Plays two decks, left and right, each through its own copy of MusicPlayerPrefab. Each copy's
 * SimpleMusicPlayer children hold a record's song parts, go to that side's mixer group, and use
 * the saved delay on that side's Koreographer. PlaySelectedCoroutine moves a deck through its
 * parts by index (0 intro, 1 main, 2 outro). At the end of each part it decides, from
 * GameController state, sync and the PlayAgain flags, whether to repeat the part or go on, and
 * reports each new state back. The sync methods copy or offset timeSamples between the current
 * players, and the fade methods switch mixer snapshots unless the gig has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : Singleton<MusicController>
{
    public enum TrackSyncedTo
    {
        Even,
        Middle
    }

    public Koreography CurrentLeftKoreography { get; private set; }
    public Koreography CurrentRightKoreography { get; private set; }

    public Constants.UpgradeableRecord RightVinylPlayerRecordData { get; private set; }
    public Constants.UpgradeableRecord LeftVinylPlayerRecordData { get; private set; }

    public Koreographer RightKoreographer { get; private set; }
    public Koreographer LeftKoreographer { get; private set; }

    public GameObject MusicPlayerPrefab;
    public AudioMixerGroup RightPlayerAudioMixerGroup;
    public AudioMixerGroup LeftPlayerAudioMixerGroup;

    /// <summary>
    /// Samples added or removed by each IncreaseDesync or DecreaseDesync call.
    /// </summary>
    [SerializeField] private int desyncStepSize;

    private SimpleMusicPlayer[] _leftSimpleMusicPlayers;
    private SimpleMusicPlayer[] _rightSimpleMusicPlayers;

    private SimpleMusicPlayer _currentLeftSimpleMusicPlayer;
    private SimpleMusicPlayer _currentRightSimpleMusicPlayer;

    private string _currentLeftClipName;
    private string _currentRightClipName;

    /// <summary>
    /// Offset in samples of the following player from the main player. DecreaseDesync keeps it at
    /// zero or above.
    /// </summary>
    private int _currentDesync;

    [Header("Mixer Snapshots")] public AudioMixerSnapshot FaderRightSnapshot;
    public AudioMixerSnapshot FaderLeftSnapshot, FaderMiddleSnapshot, GigEndSnapshot;

    [SerializeField] private float _crossFaderTransitionTime, _gigEndTransitionTime;

    /// <summary>
    /// Read at each access. CreateMusicPlayers applies the value current when it runs, and later
    /// changes do not reach the Koreographers.
    /// </summary>
    public static double playerDelaySeconds => Singleton<GameDataHandler>.Instance.SavedDelayInSeconds;

    /// <summary>
    /// Set true to have that deck's outro play once more. The coroutine uses the flag at the
    /// outro's end and writes it back as false.
    /// </summary>
    public bool PlayAgainRight, PlayAgainLeft;


    private void Start()
    {
        CreateMusicPlayers();
        FadeToMiddle();
    }

    /// <summary>
    /// Builds both decks the same way, as children of this transform. Only the name, mixer group
    /// and fields set differ. Until this runs, PlaySelectedCoroutine finds no players and ends at
    /// once.
    /// </summary>
    private void CreateMusicPlayers()
    {
        var rightGameObject = Instantiate(MusicPlayerPrefab, Vector3.zero, Quaternion.identity, transform);
        rightGameObject.name = "RightMusicPlayers";
        _rightSimpleMusicPlayers = rightGameObject.GetComponentsInChildren<SimpleMusicPlayer>();
        foreach (var rightPlayer in _rightSimpleMusicPlayers)
        {
            rightPlayer.GetComponent<AudioSource>().outputAudioMixerGroup = RightPlayerAudioMixerGroup;
        }

        RightKoreographer = rightGameObject.GetComponent<Koreographer>();
        RightKoreographer.EventDelayInSeconds = (float) playerDelaySeconds;

        var leftGameObject = Instantiate(MusicPlayerPrefab, Vector3.zero, Quaternion.identity, transform);
        leftGameObject.name = "LeftMusicPlayers";
        _leftSimpleMusicPlayers = leftGameObject.GetComponentsInChildren<SimpleMusicPlayer>();
        foreach (var leftPlayer in _leftSimpleMusicPlayers)
        {
            leftPlayer.GetComponent<AudioSource>().outputAudioMixerGroup = LeftPlayerAudioMixerGroup;
        }

        LeftKoreographer = leftGameObject.GetComponent<Koreographer>();
        LeftKoreographer.EventDelayInSeconds = (float) playerDelaySeconds;
    }

    public void PlaySelectedTrack(Constants.UpgradeableRecord recordData, Constants.LeftRight leftRight)
    {
        StartCoroutine(PlaySelectedCoroutine(recordData, leftRight));
    }

    private IEnumerator PlaySelectedCoroutine(Constants.UpgradeableRecord recordData, Constants.LeftRight rightOrLeft)
    {
        List<AudioSource> audioSources = new List<AudioSource>();
        SimpleMusicPlayer[] musicPlayers;
        Constants.MainPlayer myPlayer;
        Constants.UpgradeableRecord vinylRecordData;
        switch (rightOrLeft)
        {
            case Constants.LeftRight.Right:
                musicPlayers = _rightSimpleMusicPlayers;
                RightVinylPlayerRecordData = recordData;
                vinylRecordData = RightVinylPlayerRecordData;
                myPlayer = Constants.MainPlayer.Right;
                break;
            case Constants.LeftRight.Left:
                musicPlayers = _leftSimpleMusicPlayers;
                LeftVinylPlayerRecordData = recordData;
                vinylRecordData = LeftVinylPlayerRecordData;
                myPlayer = Constants.MainPlayer.Left;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
        }

        // Ends when the players are not yet created, or when any player on this deck is still
        // playing.
        if (musicPlayers == null)
            yield break;
        foreach (var player in musicPlayers)
        {
            if (player.IsPlaying == true)
                yield break;
        }


        // Loads song part i into player i, so Song needs at least as many entries as players. Each
        // source is paused right after loading, so the loop below chooses which part sounds first.
        for (int i = 0; i < musicPlayers.Length; i++)
        {
            audioSources.Add(musicPlayers[i].GetComponent<AudioSource>());
            musicPlayers[i].LoadSong(recordData.Record.Song[i], 0, true);
            audioSources[i].Pause();
        }

        // Index 0 is the intro. At the first pass, an Empty state leaves index at 0, so the intro
        // plays.
        int index = 0;
        bool playMeAgain = false;
        int introLooped = 0;
        int outroLooped = 0;
        bool wasSyncedOnIntro = false;
        while (true)
        {
            // A paused AudioSource reports isPlaying false. The GamePaused check keeps a pause
            // from being taken as the end of a part.
            if (audioSources[index].isPlaying || Singleton<GameController>.Instance.GamePaused)
                yield return null;
            else
            {
                Constants.SongState myStateBefore;
                switch (rightOrLeft)
                {
                    case Constants.LeftRight.Right:

                        myStateBefore = Singleton<GameController>.Instance.RightPlayerSongState;
                        playMeAgain = PlayAgainRight;
                        break;
                    case Constants.LeftRight.Left:

                        myStateBefore = Singleton<GameController>.Instance.LeftPlayerSongState;
                        playMeAgain = PlayAgainLeft;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
                }

                switch (myStateBefore)
                {
                    case Constants.SongState.Empty:
                        break;
                    // The intro ends. If the last intro end set wasSyncedOnIntro, the deck moves
                    // on now. Otherwise, being synced sets the flag, and the main player's deck
                    // moves on at once. Example: a synced following deck repeats the intro once,
                    // then moves on at the next end. A synced main deck moves on at the first end
                    // and also sets the flag.
                    case Constants.SongState.Intro:
                        introLooped++;
                        if (wasSyncedOnIntro == true)
                        {
                            wasSyncedOnIntro = false;
                            index++;
                        }
                        else
                        {
                            if (Singleton<GameController>.Instance.PlayersSynced == true)
                                wasSyncedOnIntro = true;
                            if (myPlayer == Singleton<GameController>.Instance.MainPlayer)
                                index++;
                        }

                        break;
                    // The main part repeats until the players are synced, and only then goes on to
                    // the outro.
                    case Constants.SongState.Main:
                        if (Singleton<GameController>.Instance.PlayersSynced == true)
                            index++;
                        break;
                    // The outro repeats once while playMeAgain is set. Otherwise the index goes to
                    // 3, which ends a three-part song.
                    case Constants.SongState.Outro:
                        outroLooped++;
                        if (playMeAgain)
                        {
                            playMeAgain = false;
                        }
                        else
                            index++;

                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }


                // vinylRecordData is the same record passed in, so the loop ends once every part
                // has been passed.
                if (index >= vinylRecordData.Record.Song.Count)
                {
                    break;
                }

                // Stores this deck's current player, clip name and Koreography at the same index.
                // The sync and sample-time methods read these.
                switch (rightOrLeft)
                {
                    case Constants.LeftRight.Right:
                        PlayAgainRight = playMeAgain;
                        _currentRightSimpleMusicPlayer = musicPlayers[index];
                        _currentRightClipName = _currentRightSimpleMusicPlayer.GetCurrentClipName();
                        CurrentRightKoreography = RightKoreographer.GetKoreographyAtIndex(index);
                        break;
                    case Constants.LeftRight.Left:
                        PlayAgainLeft = playMeAgain;
                        _currentLeftSimpleMusicPlayer = musicPlayers[index];
                        _currentLeftClipName = _currentLeftSimpleMusicPlayer.GetCurrentClipName();
                        CurrentLeftKoreography = LeftKoreographer.GetKoreographyAtIndex(index);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
                }

                // Rewinds to sample 0 so a repeated part starts from its beginning.
                audioSources[index].timeSamples = 0;
                audioSources[index].Play();
                // The state is reported after the end of the frame. An index past 2 only logs a
                // warning.
                yield return new WaitForEndOfFrame();
                switch (index)
                {
                    case 0:
                        Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Intro);
                        break;
                    case 1:
                        Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Main);
                        break;
                    case 2:
                        Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Outro);
                        break;
                    default:
                        Debug.LogWarning("Music player index out of scope!");
                        break;
                }

                yield return null;
            }
        }

        // After the last part, the deck is reported Empty, its record data is cleared, and the
        // loop counts are sent to analytics.
        Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Empty);
        switch (rightOrLeft)
        {
            case Constants.LeftRight.Right:
                RightVinylPlayerRecordData = null;
                break;
            case Constants.LeftRight.Left:
                LeftVinylPlayerRecordData = null;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
        }

        AnalyticsHandler.Instance.IntroLooped(introLooped);
        AnalyticsHandler.Instance.OutroLooped(outroLooped);
    }

    public void FadeToMiddle()
    {
        if (Singleton<GameController>.Instance.GigEnded == true)
            return;
        FaderMiddleSnapshot.TransitionTo(_crossFaderTransitionTime);
    }

    public void FadeToRight()
    {
        if (Singleton<GameController>.Instance.GigEnded == true)
            return;
        FaderRightSnapshot.TransitionTo(_crossFaderTransitionTime);
    }

    public void FadeToLeft()
    {
        if (Singleton<GameController>.Instance.GigEnded == true)
            return;
        FaderLeftSnapshot.TransitionTo(_crossFaderTransitionTime);
    }

    /// <summary>
    /// Copies the main player's position to the other player. For Idle nothing is copied, but the
    /// players are still marked synced. Both current players must exist, which means both decks
    /// have started a part.
    /// </summary>
    public void SynchronizeTracks()
    {
        var rightPlayer = _currentRightSimpleMusicPlayer.GetComponent<AudioSource>();
        var leftPlayer = _currentLeftSimpleMusicPlayer.GetComponent<AudioSource>();
        switch (Singleton<GameController>.Instance.MainPlayer)
        {
            case Constants.MainPlayer.Idle:
                break;
            case Constants.MainPlayer.Right:
                leftPlayer.timeSamples = rightPlayer.timeSamples;
                break;
            case Constants.MainPlayer.Left:
                rightPlayer.timeSamples = leftPlayer.timeSamples;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        Singleton<GameController>.Instance.PlayersSynced = true;
    }

    /// <summary>
    /// Does nothing unless the players are synced. There is no upper limit here; AdjustSync clamps
    /// the resulting position.
    /// </summary>
    public void IncreaseDesync()
    {
        if (Singleton<GameController>.Instance.PlayersSynced == false)
            return;

        _currentDesync += desyncStepSize;
        AdjustSync();
    }

    public void DecreaseDesync()
    {
        if (Singleton<GameController>.Instance.PlayersSynced == false)
            return;

        // At zero there is nothing to remove. Otherwise the result is floored at zero: a desync of
        // 300 with step 512 becomes 0.
        if (_currentDesync <= 0)
            return;

        _currentDesync -= desyncStepSize;
        if (_currentDesync < 0)
        {
            _currentDesync = 0;
        }

        AdjustSync();
    }

    /// <summary>
    /// Sets the following player to the main player's timeSamples plus _currentDesync, clamped to
    /// the range from 0 to the record sample length. Example: main at 10000 with desync 512 puts
    /// the other at 10512. With no main side, nothing changes.
    /// </summary>
    private void AdjustSync()
    {
        var rightPlayer = _currentRightSimpleMusicPlayer.GetComponent<AudioSource>();
        var leftPlayer = _currentLeftSimpleMusicPlayer.GetComponent<AudioSource>();
        var sampleLength = Singleton<RecordBank>.Instance.GetRecordSampleLength();
        var mainPlayer = Singleton<GameController>.Instance.GetMainPlayerSide();
        if (mainPlayer != null)
            switch (mainPlayer.Value)
            {
                case Constants.LeftRight.Right:
                    leftPlayer.timeSamples = Mathf.Clamp(rightPlayer.timeSamples + _currentDesync, 0, sampleLength);

                    break;
                case Constants.LeftRight.Left:
                    rightPlayer.timeSamples = Mathf.Clamp(leftPlayer.timeSamples + _currentDesync, 0, sampleLength);

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
    }

    public void PauseMusic()
    {
        // The null checks let pause and unpause work before either deck has started.
        if (_currentLeftSimpleMusicPlayer != null)
            _currentLeftSimpleMusicPlayer.GetComponent<AudioSource>().Pause();
        if (_currentRightSimpleMusicPlayer != null)
            _currentRightSimpleMusicPlayer.GetComponent<AudioSource>().Pause();
    }

    public void UnpauseMusic()
    {
        if (_currentLeftSimpleMusicPlayer != null)
            _currentLeftSimpleMusicPlayer.GetComponent<AudioSource>().UnPause();
        if (_currentRightSimpleMusicPlayer != null)
            _currentRightSimpleMusicPlayer.GetComponent<AudioSource>().UnPause();
    }

    public void EndGig()
    {
        // The fade methods skip their transitions once GameController reports GigEnded, so then
        // they do not replace this snapshot.
        GigEndSnapshot.TransitionTo(_gigEndTransitionTime);
    }

    public int GetDelayedLeftPlayerSampleTime()
    {
        // Reads the current Koreography's latest sample time. This is null until the left deck has
        // started a part.
        return CurrentLeftKoreography.GetLatestSampleTime();
    }

    public int GetDelayedRightPlayerSampleTime()
    {
        return CurrentRightKoreography.GetLatestSampleTime();
    }

    /// <summary>
    /// Asks the side's SimpleMusicPlayer for the sample time of its current clip, rather than
    /// reading the Koreography.
    /// </summary>
    public int GetNotDelayedPlayerSampleTime(Constants.LeftRight playedSide)
    {
        switch (playedSide)
        {
            case Constants.LeftRight.Right:
                return _currentRightSimpleMusicPlayer.GetSampleTimeForClip(_currentRightClipName);
            case Constants.LeftRight.Left:
                return _currentLeftSimpleMusicPlayer.GetSampleTimeForClip(_currentLeftClipName);
            default:
                throw new ArgumentOutOfRangeException(nameof(playedSide), playedSide, null);
        }
    }


    public int GetDelayedPlayerSampleTime(Constants.LeftRight playedSide)
    {
        switch (playedSide)
        {
            case Constants.LeftRight.Right:
                return GetDelayedRightPlayerSampleTime();

            case Constants.LeftRight.Left:
                return GetDelayedLeftPlayerSampleTime();

            default:
                throw new ArgumentOutOfRangeException(nameof(playedSide), playedSide, null);
        }
    }
}
