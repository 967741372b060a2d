/*
 * Runs a rhythm mini-game in which pooled markers slide along three lines toward sample times
 * taken from a koreography track. Hits and misses reported through MarkerHit and MarkerMissed move
 * a stage machine from Primary through PrimaryDone and Secondary to MixingComplete.
 * InitializeMixingMode must run once before StartMixingMode, because it builds the pools, reads
 * the line geometry and fills the weighted line lists and _targetSampleTimes. StartMixingMode
 * places a first batch of markers, runs a countdown, then registers for TempoTrack events so that
 * each beat adds primary markers. _activeMarkersDictionary holds the live markers; its count
 * decides when the secondary stage ends, and the ending sequence returns what is left and hides
 * _parentObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SonicBloom.Koreo;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A single instance in the scene; other objects reach it through
/// Singleton&lt;MixingModeController&gt;.Instance.
/// </summary>
public class MixingModeController : Singleton<MixingModeController> {
	[SerializeField] private GameObject _parentObject;

	public bool MixingModeOn => _mixingModeOn;
	public float TimeUntilStart => timeUntilStart;

	/// <summary>
	/// Serialized, but Initialize overwrites it with minus half the first line's sprite height, so
	/// any value set in the inspector is lost.
	/// </summary>
	[SerializeField] private float _withdrawPointOnLine;
	
	[SerializeField] private Transform _line01;
	[SerializeField] private Transform _line02;
	[SerializeField] private Transform _line03;
	[SerializeField] private Transform _hittingLineTransform;
	/// <summary>
	/// Local y of the hitting line, read once in Initialize and passed to every marker placed.
	/// </summary>
	private float _hittingPointOnLine;
	
	[SerializeField] private Transform _bufferGateTransform;
	/// <summary>
	/// Local y of the buffer gate, read once in Initialize and handed to each marker together with
	/// the hitting point.
	/// </summary>
	private float _bufferPointOnLine;
	
	/// <summary>
	/// Kept so that StartMixingMode can stop a running exit sequence; otherwise that sequence would
	/// return the new markers and hide the parent after the restart.
	/// </summary>
	private Coroutine _endingCoroutine;

	private bool _mixingModeOn;

	/// <summary>
	/// Seconds from the start of the countdown to the first marker, set in StartingAnimSequence; it
	/// stays 0 until the first countdown.
	/// </summary>
	private float timeUntilStart;
	/// <summary>
	/// Double places markers on two lines at the same sample: left and right in the primary stage,
	/// and two shuffled lines out of three in the secondary stage.
	/// </summary>
	public enum LineSetups {
		Left,
		Middle,
		Right,
		Empty,
		Double
	}

	/// <summary>
	/// ChancePercentage is used as a repeat count in the draw lists, so the weights are relative to
	/// the sum of all entries; for example Left 30 and Empty 70 give 100 entries, 30 of them Left.
	/// A negative value makes Enumerable.Repeat throw.
	/// </summary>
	[Serializable]
	private class DifficultySetup
	{
		public LineSetups lineSetup;
		public int ChancePercentage;
	}

	[Header("Difficulty")]
	[SerializeField] private DifficultySetup[] easyPrimaryDifficultySetup;

	[SerializeField] private DifficultySetup[] easySecondaryDifficultySetup;

	[SerializeField] private DifficultySetup[] normalPrimaryDifficultySetup;

	[SerializeField] private DifficultySetup[] normalSecondaryDifficultySetup;

	[SerializeField] private DifficultySetup[] hardPrimaryDifficultySetup;

	[SerializeField] private DifficultySetup[] hardSecondaryDifficultySetup;

	[Header("TapToBeat")]
	[SerializeField] private int successfulHitsNeededEasy = 4;
	[SerializeField] private int successfulHitsNeededNormal = 8;
	[SerializeField] private int successfulHitsNeededHard = 16;
	
	private int _successfulHitsNeeded;

	/// <summary>
	/// Set only when the countdown finishes, to the main player's koreographer; it is the source of
	/// the TempoTrack callbacks.
	/// </summary>
	private Koreographer _koreographerToListen;

	/// <summary>
	/// Index in _targetSampleTimes of the last primary marker placed; PlaceNewPrimaryMarker
	/// advances it and wraps it to 0.
	/// </summary>
	private int _latestSampleIndex;
	private int _latestSpawnPartIndex;

	/// <summary>
	/// Number of markers placed for each tempo event and the multiplier for beat steps; Hard uses 2
	/// because it has two target samples per beat.
	/// </summary>
	private byte _loopPlacing;

	/// <summary>
	/// Keyed by Unity instance ID, so re-adding the same marker is a no-op; removal happens in
	/// ReturnMarker, and the whole dictionary is replaced when markers are lit up or returned in
	/// bulk.
	/// </summary>
	private Dictionary<int, MixingHitMarker> _activeMarkersDictionary = new Dictionary<int, MixingHitMarker>();
	
	/// <summary>
	/// Sample positions within one loop of the mixing track; on Hard every event is followed by a
	/// midpoint, which doubles the count.
	/// </summary>
	private readonly List<int> _targetSampleTimes = new List<int>();

	[Header("Marker Pool")] 
	[SerializeField] private Transform _markerPoolParent;

	[SerializeField] private Sprite _playerHitMarkerSprite;
	[SerializeField] private Sprite _crossToLeftSprite;
	[SerializeField] private Sprite _crossToMiddleSprite;
	[SerializeField] private Sprite _crossToRightSprite;
	[SerializeField] private Sprite knobSprite;
	
	/// <summary>
	/// Starting size of the marker pool; RequestMarker creates more markers whenever the pool is
	/// empty.
	/// </summary>
	[SerializeField] private int _amountOfMarkersInPool;
	/// <summary>
	/// Number of sample slots filled when the primary stage starts; an Empty draw uses up a slot
	/// without placing a marker.
	/// </summary>
	[SerializeField] private int activeMarkersCount = 10;
	
	[SerializeField] private GameObject _markerPrefab;

	private MixingStages _mixingStage;
	private int _markersHit;

	/// <summary>
	/// Captured in StartMixingMode. It picks which deck's dancers are affected and where the
	/// crossfader ends; null skips both.
	/// </summary>
	private Constants.LeftRight? _savedMainPlayerSide;
	
	/// <summary>
	/// Weighted draw lists filled by InitializeDifficulty; a uniform random index into them gives
	/// each setup its share of the weight.
	/// </summary>
	private readonly List<LineSetups> _linesToDrawFromPrimary = new List<LineSetups>();
	private readonly List<LineSetups> _linesToDrawFromSecondary = new List<LineSetups>();

	private Queue<MixingHitMarker> _markerPool = new Queue<MixingHitMarker>();

	/// <summary>
	/// Set in Initialize from GetAudioDelayInSamples.
	/// </summary>
	private int _delayInSamples;

	[SerializeField]
	private GameObject _successHitEffectPrefab;

	/// <summary>
	/// Fixed size: PlaySuccessHitEffect drops a request when every effect is in use, and effects
	/// come back only through ReturnSuccessHitToPool.
	/// </summary>
	[Header("Success Hit Effect")] [SerializeField] private int successHitEffectPoolSize = 5;
	
	private Queue<SuccessHitEffectScript> _hitEffectPool = new Queue<SuccessHitEffectScript>();

	[Header("Visuals Related")]
	[SerializeField] private float lineMaskStartingPos;
	[SerializeField] private float lineMaskEndingPos;
	[SerializeField] private Transform lineMaskTransform;

	[SerializeField] private float enteringVisualsDuration = 2.0f;
	[SerializeField] private float exitingVisualsDuration = 2.0f;

	[SerializeField] private Transform tapSuccessMaskPoolTransform;
	[SerializeField] private GameObject tapSuccessMask;
	/// <summary>
	/// Total number of masks, including the one placed in the scene; StartTapSuccessVisuals makes
	/// extra masks if the pool runs dry.
	/// </summary>
	[SerializeField] private int sizeOfTapSuccessMaskPool = 5;
	[SerializeField] private float tapSuccessLinePosition01;
	[SerializeField] private float tapSuccessLinePosition02;
	[SerializeField] private float tapSuccessLinePosition03;
	/// <summary>
	/// Height of the first line's sprite, used as the world Z target of the tap success tween.
	/// </summary>
	private float _tapSuccessAnimEndPosZ;
	private Queue<Transform> _tapSuccessMaskPool = new Queue<Transform>();
	[SerializeField] private float tapSuccessVisualsDuration = 2.0f;

	[SerializeField] private Material leftLineMaterial;
	[SerializeField] private Material rightLineMaterial;

	/// <summary>
	/// Property ID looked up once, so that SetColor does not hash the name on every call.
	/// </summary>
	private static readonly int Emission = Shader.PropertyToID("_EmisColor");
	
	[SerializeField] private List<SpriteRenderer> leftLineSpriteRenderers;
	[SerializeField] private List<SpriteRenderer> middleLineSpriteRenderers;
	[SerializeField] private List<SpriteRenderer> rightLineSpriteRenderers;
	[SerializeField] private Color tapFailedLineStartingColor;
	[SerializeField] private Color tapFailedLineEndColor;
	[SerializeField] private float tapFailedVisualsDuration = 1.0f;
	/// <summary>
	/// Unregisters from both decks' koreographers so that no koreography callback reaches a
	/// destroyed controller.
	/// </summary>
	private void OnDestroy() {
		Singleton<MusicController>.Instance.LeftKoreographer.UnregisterForAllEvents(this);
		Singleton<MusicController>.Instance.RightKoreographer.UnregisterForAllEvents(this);
	}

	/// <summary>
	/// Runs once per gig before StartMixingMode. A second call would add more pool objects and
	/// append a second copy of the draw-list entries and target samples.
	/// </summary>
	public void InitializeMixingMode() {
		InitializeMarkers();
		InitializeSuccessHitPool();
		InitializeTapSuccessMaskPool();

		Initialize();
		InitializeDifficulty();
	}

	/// <summary>
	/// A sprite height of 10 gives a withdraw point of -5, which is the bottom edge for a line
	/// centred on its pivot. The parent is hidden until StartMixingMode.
	/// </summary>
	private void Initialize()
	{
		_hittingPointOnLine = _hittingLineTransform.localPosition.y;
		_bufferPointOnLine = _bufferGateTransform.localPosition.y;

		_withdrawPointOnLine = -_line01.GetComponent<SpriteRenderer>().size.y / 2f;
		
		_delayInSamples = GetAudioDelayInSamples();

		_parentObject.SetActive(false);
	}

	/// <summary>
	/// Chooses the setup arrays, hit target and beat multiplier for the difficulty. It then expands
	/// the weights into draw lists and builds _targetSampleTimes; a difficulty outside the four
	/// cases throws.
	/// </summary>
	private void InitializeDifficulty() {
		DifficultySetup[] primaryDifficultySetups, secondaryDifficultySetups;
		
		switch (Singleton<GigInitials>.Instance.DifficultyLevel) {
			case Constants.DifficultyLevel.Tutorial:
			case Constants.DifficultyLevel.Easy:
				primaryDifficultySetups = easyPrimaryDifficultySetup;
				secondaryDifficultySetups = easySecondaryDifficultySetup;
				_successfulHitsNeeded = successfulHitsNeededEasy;
				_loopPlacing = 1;
				break;
			case Constants.DifficultyLevel.Normal:
				primaryDifficultySetups = normalPrimaryDifficultySetup;
				secondaryDifficultySetups = normalSecondaryDifficultySetup;
				_successfulHitsNeeded = successfulHitsNeededNormal;
				_loopPlacing = 1;
				break;
			case Constants.DifficultyLevel.Hard:
				primaryDifficultySetups = hardPrimaryDifficultySetup;
				secondaryDifficultySetups = hardSecondaryDifficultySetup;
				_successfulHitsNeeded = successfulHitsNeededHard;
				_loopPlacing = 2;
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		foreach (var setup in primaryDifficultySetups) {
			_linesToDrawFromPrimary.AddRange(Enumerable.Repeat(setup.lineSetup, setup.ChancePercentage));
		}
		foreach (var setup in secondaryDifficultySetups) {
			_linesToDrawFromSecondary.AddRange(Enumerable.Repeat(setup.lineSetup, setup.ChancePercentage));
		}

		// Targets come from the first track of the first song of the first record in the bank,
		// whatever record is playing.
		var mixingKoreographyEvents = Singleton<RecordBank>.Instance.GetRecords()[0].Song[0].Tracks[0].GetAllEvents();
		if (Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard) {
			int eventCount = mixingKoreographyEvents.Count;
			// Half the start sample of the second event, so at least two events are required. With
			// events at 0, 22050 and 44100 the offset is 11025 and the targets are 0, 11025,
			// 22050, 33075 and so on; the midpoint falls between beats only when the first event
			// starts at sample 0 and the spacing is even.
			float middleSampleOffset = mixingKoreographyEvents[1].StartSample / 2f;
			for (int i = 0; i < eventCount; i++) {
				int origSample = mixingKoreographyEvents[i].StartSample;
				int middleSample = (int)(origSample + middleSampleOffset);
				_targetSampleTimes.Add(origSample);
				_targetSampleTimes.Add(middleSample);
			}
		}
		else {
			foreach (var KoreoEvent in mixingKoreographyEvents) {
				_targetSampleTimes.Add(KoreoEvent.StartSample);
			}
		}
	}

	/// <summary>
	/// Stops a pending exit sequence, records the main player's side, tints the lines and places
	/// the first primary markers, which also starts the countdown.
	/// </summary>
	public void StartMixingMode() {
		if (_endingCoroutine != null) {
			StopCoroutine(_endingCoroutine);
		}
		
		_mixingModeOn = true;
		_mixingStage = MixingStages.Primary;
		_parentObject.SetActive(true);
		_savedMainPlayerSide = Singleton<GameController>.Instance.GetMainPlayerSide();
		SetupLineColors();
		DrawMarkersForPrimary();
	}

	/// <summary>
	/// The start index puts the first marker at least one group of four beats ahead of the current
	/// beat. For example, beat 5 falls in the under-8 case and gives index 12 of the current part,
	/// while beat 10 gives index 0 of the next part (spawnPartOffset 1).
	/// </summary>
	private void DrawMarkersForPrimary() {
		int beatCountFromMainPlayer = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();
		int startMarkerIndex;
		int spawnPartOffset = 0;
		if (Singleton<GameController>.Instance.GetMainPlayerSongState() == Constants.SongState.Intro) {
			startMarkerIndex = 4;
			spawnPartOffset = 1;
		}
		else if (beatCountFromMainPlayer < 4) {
			startMarkerIndex = 8;
		}
		else if (beatCountFromMainPlayer < 8) {
			startMarkerIndex = 12;
		}
		else if (beatCountFromMainPlayer < 12) {
			startMarkerIndex = 0;
			spawnPartOffset = 1;
		}
		else {
			startMarkerIndex = 4;
			spawnPartOffset = 1;
		}

		var linesToDraw = new List<LineSetups>();

		// In the Tutorial the first marker is always on the right line and is followed by two
		// empty slots. Only the first activeMarkersCount entries are used, so the last three
		// random draws are dropped.
		if (Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Tutorial) {
			linesToDraw.Add(LineSetups.Right);
			linesToDraw.Add(LineSetups.Empty);
			linesToDraw.Add(LineSetups.Empty);
		}
		else if (Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard) {
			// On Hard each beat covers two target samples, so the beat-based index is doubled.
			startMarkerIndex *= 2;
		}

		for (int i = 0; i < activeMarkersCount; i++) {
			// Random.Range with int arguments excludes the maximum, so every index is valid. An
			// empty draw list makes the index out of range.
			linesToDraw.Add(_linesToDrawFromPrimary[Random.Range(0, _linesToDrawFromPrimary.Count)]);
		}

		int placingSampleIndex = startMarkerIndex;
		int spawnPart = spawnPartOffset;
		for (int i = 0; i < activeMarkersCount; i++) {
			// Running past the last target wraps to index 0 and moves to the next part, meaning
			// the next loop of the song.
			if (placingSampleIndex >= _targetSampleTimes.Count) {
				placingSampleIndex = 0;
				spawnPart++;
			}
			
			HitMarkerValues workingValues = new HitMarkerValues {
				SampleTime = _targetSampleTimes[placingSampleIndex]
			};
			
			switch (linesToDraw[i]) {
				case LineSetups.Left:
					workingValues.line = Lines.Left;
					PlaceMarker(workingValues, _line01, spawnPart, _playerHitMarkerSprite, EventManager.Events.LeftPlayerHit);
					break;
				case LineSetups.Middle:
					workingValues.line = Lines.Middle;
					PlaceMarker(workingValues, _line02, spawnPart, knobSprite, EventManager.Events.MixerHit);
					break;
				case LineSetups.Right:
					workingValues.line = Lines.Right;
					PlaceMarker(workingValues, _line03, spawnPart, _playerHitMarkerSprite, EventManager.Events.RightPlayerHit);
					break;
				// The slot still uses up its sample index, which leaves a gap in the pattern.
				case LineSetups.Empty:
					break;
				case LineSetups.Double:
					workingValues.line = Lines.Left;
					PlaceMarker(workingValues, _line01, spawnPart, _playerHitMarkerSprite, EventManager.Events.LeftPlayerHit);
					workingValues.line = Lines.Right;
					PlaceMarker(workingValues, _line03, spawnPart, _playerHitMarkerSprite, EventManager.Events.RightPlayerHit);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			
			placingSampleIndex++;
		}

		// Records the last index used, so the tempo callback continues from the next target; after
		// a wrap this index belongs to the new part.
		_latestSampleIndex = placingSampleIndex - 1;

		// Passes the sample of the first slot and its starting part, before any wrap, so the
		// countdown ends at that first slot even if it was drawn as Empty.
		StartCoroutine(StartingAnimSequence(_targetSampleTimes[startMarkerIndex], spawnPartOffset));
	}

	/// <summary>
	/// Takes a pooled marker, gives it the line geometry, the event to listen for and an optional
	/// side to follow, then records it as active.
	/// </summary>
	private void PlaceMarker(HitMarkerValues markerValues, Transform lineTransform, int spawningPartIndex, 
		Sprite spriteToUse, EventManager.Events eventToListen, Constants.LeftRight? sideToFollow = null) {
		MixingHitMarker marker = RequestMarker();
		
		marker.PlaceMarker(markerValues, _hittingPointOnLine, _bufferPointOnLine, _withdrawPointOnLine, lineTransform, spawningPartIndex, spriteToUse, eventToListen, sideToFollow);

		AddMarkerToDictionary(marker);
	}

	/// <summary>
	/// Starts the markers on a countdown till mixing mode begin syncs with the music
	/// </summary>
	/// <param name="firstMarkerSample">The sample time of the first marker</param>
	/// <param name="partIndex">Which songPart the first marker is in</param>
	/// <returns></returns>
	private IEnumerator StartingAnimSequence(int firstMarkerSample, int partIndex) {
		Singleton<GigUiHandler>.Instance.ShowMiddleStayInText("Mixing", "Mode");
		
		float timer = 0f;
		
		// Samples remaining until four record deltas before the first marker, converted to
		// seconds. For example, with a first sample of 88200, a delta of 11025, part 0, a delayed
		// player time of 22050 and a rate of 44100: (88200 − 44100 − 22050) / 44100 = 0.5 s; part
		// 1 adds one full music length.
		timeUntilStart = (firstMarkerSample - Singleton<RecordBank>.Instance.GetRecordDelta() * 4f + Singleton<GameController>.Instance.GetMainPlayerKoreographer().GetMusicSampleLength() * partIndex -
		                  Singleton<GameController>.Instance.GetDelayedMainPlayerSampleTime()) / Singleton<GameController>.Instance.GetMainPlayerKoreographer().GetMusicSampleRate();
		
		while (timer < timeUntilStart) {
			timer += Time.deltaTime;
			// Rounds up, so 0.4 s left still shows 1. A zero or negative timeUntilStart skips the
			// loop and the countdown text.
			int timeLeft = Mathf.CeilToInt(timeUntilStart - timer);
			Singleton<GigUiHandler>.Instance.SetMiddlePromptText(timeLeft.ToString());
			yield return null;
		}

		StartModeEnteringVisuals();
		EventManager.TriggerEvent(EventManager.Events.MixingModeVisible);
		
		yield return new WaitForSeconds(1f);
		
		Singleton<GigUiHandler>.Instance.HideMiddleStayInText();

		_koreographerToListen = Singleton<GameController>.Instance.GetMainPlayerKoreographer();
		// Registration happens only after the countdown, so tempo events during the countdown add
		// no markers.
		_koreographerToListen.RegisterForEvents("TempoTrack", PlaceNewPrimaryMarker);
		yield return null;
	}

	/// <summary>
	/// Removing the marker from the dictionary before pooling keeps the secondary stage's count
	/// check in MarkerHit and MarkerMissed accurate. An unknown stage throws.
	/// </summary>
	public void ReturnMarker(MixingHitMarker marker) {
		_activeMarkersDictionary.Remove(marker.GetInstanceID());

		switch (_mixingStage) {
			case MixingStages.Primary:
				break;
			case MixingStages.PrimaryDone:
				break;
			case MixingStages.Secondary:
				break;
			case MixingStages.MixingComplete:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		ReturnMarkerToPool(marker);
	}
	
	/// <summary>
	/// Tempo callback for the primary stage. Each event places _loopPlacing markers at the next
	/// targets, wrapping the index at the end of the list.
	/// </summary>
	private void PlaceNewPrimaryMarker(KoreographyEvent koreographyEvent) {
		for (int i = 0; i < _loopPlacing; i++) {
			_latestSampleIndex++;
			if (_latestSampleIndex >= _targetSampleTimes.Count) { 
				_latestSampleIndex = 0;
			}

			// The target goes in the current part while its index is still ahead of the active
			// player's beat count, and in the next part otherwise. For example, beat 5 with index
			// 9 gives 0, and beat 10 with index 3 gives 1.
			_latestSpawnPartIndex =
				Singleton<GameController>.Instance.GetBeatCountFromActivePlayer() < _latestSampleIndex ? 0 : 1;

			HitMarkerValues nextSpawnMarkerValues = new HitMarkerValues {
				SampleTime = _targetSampleTimes[_latestSampleIndex]
			};
			
			var lineToPlaceNewMarker = _linesToDrawFromPrimary[Random.Range(0, _linesToDrawFromPrimary.Count)];

			switch (lineToPlaceNewMarker) {
				case LineSetups.Left:
					nextSpawnMarkerValues.line = Lines.Left;
					PlaceMarker(nextSpawnMarkerValues, _line01, _latestSpawnPartIndex, _playerHitMarkerSprite, EventManager.Events.LeftPlayerHit);
					break;
				case LineSetups.Middle:
					nextSpawnMarkerValues.line = Lines.Middle;
					PlaceMarker(nextSpawnMarkerValues, _line02, _latestSpawnPartIndex, knobSprite, EventManager.Events.MixerHit);
					break;
				case LineSetups.Right:
					nextSpawnMarkerValues.line = Lines.Right;
					PlaceMarker(nextSpawnMarkerValues, _line03, _latestSpawnPartIndex, _playerHitMarkerSprite, EventManager.Events.RightPlayerHit);
					break;
				case LineSetups.Empty:
					break;
				case LineSetups.Double:
					nextSpawnMarkerValues.line = Lines.Left;
					PlaceMarker(nextSpawnMarkerValues, _line01, _latestSpawnPartIndex, _playerHitMarkerSprite, EventManager.Events.LeftPlayerHit); 
					nextSpawnMarkerValues.line = Lines.Right;
					PlaceMarker(nextSpawnMarkerValues, _line03,_latestSpawnPartIndex, _playerHitMarkerSprite, EventManager.Events.RightPlayerHit);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	/// <summary>
	/// Primary counts hits toward the target; for example, needing 8 with 3 hit shows 5. In
	/// PrimaryDone the hit is on the first cross, so the primary stage finishes. In Secondary, one
	/// or no active markers left means this was the last one. In MixingComplete the hit is on the
	/// final cross, which ends the mode.
	/// </summary>
	public void MarkerHit(Lines line) {
		switch (_mixingStage) {
			case MixingStages.Primary:
				_markersHit++;
				Singleton<GigUiHandler>.Instance.ShowHitsText(_successfulHitsNeeded - _markersHit);
				if (_markersHit >= _successfulHitsNeeded) {
					PrimaryMixingCompleted();
				}
				break;
			case MixingStages.PrimaryDone:
				PrimaryCompleted();
				break;
			case MixingStages.Secondary:
				if (_activeMarkersDictionary.Count <= 1) {
					SecondaryComplete();
				} else {
					Singleton<MusicController>.Instance.DecreaseDesync();
					Singleton<ScoreSystem>.Instance.MixingSecondaryHitSuccessReward();
				}
				break;
			case MixingStages.MixingComplete:
				MixingComplete();
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		
		StartTapSuccessVisuals(line);
		// Analytics are sent only for gigs with an ID up to 2.
		if (Singleton<GigInitials>.Instance.GigSetup.GigId <= 2) {
			Singleton<AnalyticsHandler>.Instance.TapSuccess();
		}
	}
	
	/// <summary>
	/// A missed cross in PrimaryDone or MixingComplete is replaced by a new cross through
	/// CrossMissed, so the stage cannot stall. A miss in the primary stage only shows feedback and
	/// does not reduce the hit count.
	/// </summary>
	public void MarkerMissed(Lines line) {
		switch (_mixingStage) {
			case MixingStages.Primary:
				Singleton<GigUiHandler>.Instance.ShowMissed();
				break;
			case MixingStages.PrimaryDone:
				CrossMissed();
				break;
			case MixingStages.Secondary:
				if (_activeMarkersDictionary.Count <= 1) {
					SecondaryComplete();
				}
				else {
					Singleton<MusicController>.Instance.IncreaseDesync();
					Singleton<GigUiHandler>.Instance.ShowMissed();
				}

				break;
			case MixingStages.MixingComplete:
				CrossMissed();
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		StartTapFailedVisuals(line);
		if (Singleton<GigInitials>.Instance.GigSetup.GigId <= 2) {
			Singleton<AnalyticsHandler>.Instance.TapFailed();
		}
	}

	/// <summary>
	/// Stops tempo placement before changing stage, so no more primary markers appear after the hit
	/// target is reached. It then lights up the remaining markers, resets the counter for later
	/// stages and places the cross that leads to PrimaryDone.
	/// </summary>
	private void PrimaryMixingCompleted() {
		_koreographerToListen.UnregisterForAllEvents(this);
		_mixingStage = MixingStages.PrimaryDone;

		LightUpRestOfTheMarkers();

		_markersHit = 0;
		
		Singleton<MusicController>.Instance.SynchronizeTracks();
		Singleton<ScoreSystem>.Instance.SuccessReward(ScoreSystem.SuccessRewardSource.TapToBeat);
		Singleton<AnalyticsHandler>.Instance.TapToTempoSuccess();
		EventManager.TriggerEvent(EventManager.Events.MixingSuccessfulPrimary);

		PlaceFirstCross();
	}

	/// <summary>
	/// Lights up a copy of the values, then replaces the dictionary, so the lit markers no longer
	/// count toward the secondary stage's end check.
	/// </summary>
	private void LightUpRestOfTheMarkers() {
		var activeMarkers = new List<MixingHitMarker>(_activeMarkersDictionary.Values);

		foreach (var marker in activeMarkers) {
			marker.LightUpMarker();
		}
		
		_activeMarkersDictionary = new Dictionary<int, MixingHitMarker>();
	}
	
	/// <summary>
	/// The first cross sits at sample 0 of the next part, which is the start of the next loop, on
	/// the middle line.
	/// </summary>
	private void PlaceFirstCross() {
		var crossMarkerValue = new HitMarkerValues {
			SampleTime = 0,
			line = Lines.Middle
		};
		
		var marker = RequestMarker();
		marker.PlaceMarker(crossMarkerValue, _hittingPointOnLine, _bufferPointOnLine, _withdrawPointOnLine, _line02, 1, _crossToMiddleSprite, EventManager.Events.MixerHit);
		
		AddMarkerToDictionary(marker);
	}

	/// <summary>
	/// Sets the crossfader to the middle. When the saved side is Right, the dancers take the left
	/// deck's record and the song state comes from the right deck, and the reverse for Left. A null
	/// side leaves the state Empty.
	/// </summary>
	private void PrimaryCompleted() {
		Singleton<GameController>.Instance.CrossFaderTo(Constants.CrossFaderState.Middle);

		Constants.SongState songStateToUse = Constants.SongState.Empty;
		switch (_savedMainPlayerSide) {
			case Constants.LeftRight.Right:
				Singleton<DancerController>.Instance.AffectDancers(Singleton<MusicController>.Instance.LeftVinylPlayerRecordData);
				Singleton<GameController>.Instance.LeftVinylPlayer.RunAffectIndications();
				songStateToUse = Singleton<GameController>.Instance.RightPlayerSongState;
				break;
			case Constants.LeftRight.Left:
				Singleton<DancerController>.Instance.AffectDancers(Singleton<MusicController>.Instance.RightVinylPlayerRecordData);
				Singleton<GameController>.Instance.RightVinylPlayer.RunAffectIndications();
				songStateToUse = Singleton<GameController>.Instance.LeftPlayerSongState;
				break;
			case null:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		// With no song left on the main deck there is nothing to mix with, so the secondary stage is
		// skipped and the crossfade runs at once.
		if (songStateToUse == Constants.SongState.Empty) {
			SecondaryComplete();
			MixingComplete();
		}
		else {
			_mixingStage = MixingStages.Secondary;
			StartSecondary();
		}
	}

	/// <summary>
	/// Places a secondary marker at each remaining target of the current loop, starting four beats
	/// past the main player, and then a closing cross at the record's sample length.
	/// </summary>
	private void StartSecondary() {
		int beatCountFromMainPlayer = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();

		int placingSampleIndex = beatCountFromMainPlayer;

		int currentPartIndex = 0;

		if (Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard)
			placingSampleIndex *= 2;
		
		// Moves four beats past the main player, wrapping into the next part if the end of the
		// target list is passed; on Hard a beat is two target samples.
		for (int i = 0; i < 4 * _loopPlacing; i++) { //4 cause we start 4 beats after the main player  
			placingSampleIndex++;
			if (placingSampleIndex < _targetSampleTimes.Count) continue;
			
			placingSampleIndex = 0;
			currentPartIndex = 1;
		}
		
		// When the main player is in its outro and the walk wrapped into the next part, no
		// secondary markers are placed; only the closing cross follows.
		if (!(Singleton<GameController>.Instance.GetMainPlayerSongState() == Constants.SongState.Outro &&
		      currentPartIndex == 1)) {
			// With 16 targets on Normal at beat 14, the walk ends at index 2 of part 1, so markers
			// fill indices 2 to 15 of that part.
			for (int i = placingSampleIndex; i < _targetSampleTimes.Count; i++) {
				var nextSpawnLine = _linesToDrawFromSecondary[Random.Range(0, _linesToDrawFromSecondary.Count)];
				
				HitMarkerValues nextSpawnMarkerValues = new HitMarkerValues {
					SampleTime = _targetSampleTimes[i]
				};
				
				switch (nextSpawnLine) {
					case LineSetups.Left:
						nextSpawnMarkerValues.line = Lines.Left;
						PlaceMarker(nextSpawnMarkerValues, _line01, currentPartIndex, _playerHitMarkerSprite, EventManager.Events.LeftPlayerHit, _savedMainPlayerSide);
						break;
					case LineSetups.Middle:
						nextSpawnMarkerValues.line = Lines.Middle;
						PlaceMarker(nextSpawnMarkerValues, _line02, currentPartIndex, knobSprite, EventManager.Events.MixerHit, _savedMainPlayerSide);
						break;
					case LineSetups.Right:
						nextSpawnMarkerValues.line = Lines.Right;
						PlaceMarker(nextSpawnMarkerValues, _line03, currentPartIndex, _playerHitMarkerSprite, EventManager.Events.RightPlayerHit, _savedMainPlayerSide);
						break;
					case LineSetups.Empty:
						break;
					case LineSetups.Double:
						var linesToDrawFromSecondary = new List<Lines>
							{Lines.Left, Lines.Middle, Lines.Right};
						// Shuffling three lines and taking the first two gives two different lines
						// chosen at random.
						SupportClass.Shuffle(linesToDrawFromSecondary);
						for (int j = 0; j < 2; j++) {
							switch (linesToDrawFromSecondary[j]) {
								case Lines.Left:
									nextSpawnMarkerValues.line = Lines.Left;	
									PlaceMarker(nextSpawnMarkerValues, _line01, currentPartIndex, _playerHitMarkerSprite, EventManager.Events.LeftPlayerHit, _savedMainPlayerSide);
									break;
								case Lines.Middle:
									nextSpawnMarkerValues.line = Lines.Middle;
									PlaceMarker(nextSpawnMarkerValues, _line02, currentPartIndex, knobSprite, EventManager.Events.MixerHit, _savedMainPlayerSide);
									break;
								case Lines.Right:
									nextSpawnMarkerValues.line = Lines.Right;
									PlaceMarker(nextSpawnMarkerValues, _line03, currentPartIndex, _playerHitMarkerSprite, EventManager.Events.RightPlayerHit, _savedMainPlayerSide);
									break;
								default:
									throw new ArgumentOutOfRangeException();
							}
						}
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}
		
		//total length marker Record sample length
		HitMarkerValues crossMarkerValues = new HitMarkerValues {
			SampleTime = Singleton<RecordBank>.Instance.GetRecordSampleLength(),
			line = Lines.Middle
		};
		
		var marker = RequestMarker();
		
		marker.PlaceMarker(crossMarkerValues, _hittingPointOnLine, _bufferPointOnLine, _withdrawPointOnLine, _line02, currentPartIndex, _crossToMiddleSprite, EventManager.Events.MixerHit,
			_savedMainPlayerSide);
		
		AddMarkerToDictionary(marker);
	}

	/// <summary>
	/// Rewards the player and moves to the final stage. If nothing is active, it places a cross so
	/// that the player has something to hit to finish the mode.
	/// </summary>
	private void SecondaryComplete() {
		Singleton<ScoreSystem>.Instance.MixingSecondaryHitSuccessReward();
		_mixingStage = MixingStages.MixingComplete;
		EventManager.TriggerEvent(EventManager.Events.MixingSuccessfulSecondary);
		
		if (_activeMarkersDictionary.Count < 1) {
			CrossMissed();
		}
	}

	/// <summary>
	/// Places a replacement cross on the next group of four beats. For example, beat 7 falls in the
	/// ≤9 case and gives index 12 in the current part, beat 12 gives index 0 of the next part, and
	/// any beat above 16 gives index 4 of the current part. On Hard the index is doubled.
	/// </summary>
	private void CrossMissed() {
		int beatCountFromMainPlayer = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();

		int placingSampleIndex = 0, partIndex = 0;
		if (beatCountFromMainPlayer <= 1) {
			placingSampleIndex = 4;
		}
		else if (beatCountFromMainPlayer <= 5) {
			placingSampleIndex = 8;
		}
		else if (beatCountFromMainPlayer <= 9) {
			placingSampleIndex = 12;
		}
		else if (beatCountFromMainPlayer <= 13) {
			placingSampleIndex = 0;
			partIndex = 1;
		}
		else if (beatCountFromMainPlayer <= 16) {
			placingSampleIndex = 4;
			partIndex = 1;
		}
		else {
			placingSampleIndex = 4;
		}
		
		if (Singleton<GigInitials>.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard)
			placingSampleIndex *= 2;

		var crossMarkerValue = new HitMarkerValues {
			SampleTime = _targetSampleTimes[placingSampleIndex],
			line = Lines.Middle
		};
		
		var marker = RequestMarker();
		
		marker.PlaceMarker(crossMarkerValue, _hittingPointOnLine, _bufferPointOnLine, _withdrawPointOnLine, _line02, partIndex, _crossToMiddleSprite, EventManager.Events.MixerHit);
		
		AddMarkerToDictionary(marker);
	}

	/// <summary>
	/// Moves the crossfader to the deck opposite the saved main side, so the other record takes
	/// over; a null side leaves it where it is.
	/// </summary>
	private void MixingComplete() {
		switch (_savedMainPlayerSide) {
			case Constants.LeftRight.Right:
				Singleton<GameController>.Instance.CrossFaderTo(Constants.CrossFaderState.Left);
				break;
			case Constants.LeftRight.Left:
				Singleton<GameController>.Instance.CrossFaderTo(Constants.CrossFaderState.Right);
				break;
			case null:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		EventManager.TriggerEvent(EventManager.Events.MixingModeComplete);
		EndMixingMode();
	}

	/// <summary>
	/// Does nothing while the parent is inactive, which includes while it is hidden by GamePaused.
	/// </summary>
	private void EndMixingMode() {
		if (!_parentObject.activeInHierarchy) return;
		
		_koreographerToListen.UnregisterForAllEvents(this);

		_endingCoroutine = StartCoroutine(EndingSequence(1f));
	}
	
	/// <summary>
	/// Clears _mixingModeOn at once, so pause and resume stop affecting the parent. Markers are
	/// returned only after the exit tween's duration.
	/// </summary>
	private IEnumerator EndingSequence(float waitTime) {
		StartModeExitingVisuals();

		_mixingModeOn = false;
		
		yield return new WaitForSeconds(exitingVisualsDuration);
		
		ReturnAllActiveMarkers();
		_parentObject.SetActive(false);
		yield return null;
	}

	private void AddMarkerToDictionary(MixingHitMarker marker) {
		if (!_activeMarkersDictionary.ContainsKey(marker.GetInstanceID())) {
			_activeMarkersDictionary.Add(marker.GetInstanceID(), marker);
		}
	}

	/// <summary>
	/// Pause and resume only toggle the parent's visibility, and only while the mode is on.
	/// </summary>
	public void GamePaused() {
		if (!_mixingModeOn) return;
		
		_parentObject.SetActive(false);
	}

	public void GameResumed() {
		if (!_mixingModeOn) return;

		_parentObject.SetActive(true);
	}

	/// <summary>
	/// The koreographer may still be null if the gig ends during the countdown, hence the check.
	/// </summary>
	public void GigEnd() {
		if (_mixingModeOn) {
			if (_koreographerToListen != null) _koreographerToListen.UnregisterForAllEvents(this);
			_endingCoroutine = StartCoroutine(EndingSequence(0.0f));
		}
	}

	/// <summary>
	/// Converts the player delay from seconds to samples using the record's own ratio. For example,
	/// 4,410,000 samples over 100 s with a 0.2 s delay gives 8820.
	/// </summary>
	private static int GetAudioDelayInSamples() {
		return Mathf.RoundToInt(Singleton<RecordBank>.Instance.GetRecordSampleLength() *
		                        ((float)MusicController.playerDelaySeconds / Singleton<RecordBank>.Instance.GetRecordLength()));
	}

	public Constants.LeftRight? GetSideOfTheNextMarker() {
		// The lowest marker on the lines is the next one; an empty dictionary makes the index
		// throw, and a middle marker returns null.
		var activeMarkers = _activeMarkersDictionary.OrderBy(m => m.Value.transform.localPosition.y).ToList();
		
		switch (activeMarkers[0].Value.MarkerValues.line){
			case Lines.Left:
				return Constants.LeftRight.Left;
			case Lines.Middle:
				break;
			case Lines.Right:
				return Constants.LeftRight.Right;
			default:
				throw new ArgumentOutOfRangeException();
		}

		return null;
	}

	public Transform MarkerPoolParent => _markerPoolParent;

	private void InitializeMarkers() {
		
		for (int i = 0; i < _amountOfMarkersInPool; i++) {
			MixingHitMarker newMarker = CreateMarker();
			_markerPool.Enqueue(newMarker);
		}
	}
	
	/// <summary>
	/// The prefab must carry a MixingHitMarker; a new marker sits under the pool parent at zero
	/// local position and rotation.
	/// </summary>
	private MixingHitMarker CreateMarker() {
		Transform markerTransform = Instantiate(_markerPrefab, _markerPoolParent).transform;
		markerTransform.localPosition = Vector3.zero;
		markerTransform.localRotation = Quaternion.identity;
		
		return markerTransform.GetComponent<MixingHitMarker>();
	}

	/// <summary>
	/// No duplicate check: returning the same marker twice would queue it twice.
	/// </summary>
	private void ReturnMarkerToPool(MixingHitMarker marker) {
		_markerPool.Enqueue(marker);
	}
	
	/// <summary>
	/// Returns markers from a copy, so changes to the dictionary during the loop cannot break the
	/// enumeration, and then starts a fresh dictionary.
	/// </summary>
	private void ReturnAllActiveMarkers() {
		var activeMarkers = new List<MixingHitMarker>(_activeMarkersDictionary.Values);

		foreach (var marker in activeMarkers) {
			marker.ReturnMarker();
		}
		
		_activeMarkersDictionary = new Dictionary<int, MixingHitMarker>();
	}

	/// <summary>
	/// Never fails for lack of markers: an empty pool creates a new one.
	/// </summary>
	private MixingHitMarker RequestMarker() {
		return _markerPool.Count > 0
			? _markerPool.Dequeue()
			: CreateMarker();
	}

	private void InitializeSuccessHitPool() {
		GameObject poolParent = new GameObject();
		Transform poolParentTransform = poolParent.transform;
		poolParentTransform.parent = _parentObject.transform;
		// The pool holder sits 3 units along negative Z under the mode's parent, so it is hidden
		// together with the mode.
		poolParentTransform.localPosition = Vector3.back * 3;
		poolParentTransform.name = "HitEffectPool";
		
		for (int i = 0; i < successHitEffectPoolSize; i++) {
			GameObject newEffect = Instantiate(_successHitEffectPrefab,poolParentTransform);
			var newEffectScript = newEffect.GetComponent<SuccessHitEffectScript>();

			var newEffectTransform = newEffectScript.transform;
			newEffectTransform.localPosition = Vector3.zero;
			newEffectTransform.localRotation = Quaternion.identity;
			
			_hitEffectPool.Enqueue(newEffectScript);
		}
	}
	
	/// <summary>
	/// Plays an available hit effect from the pool
	/// </summary>
	/// <param name="position">Position to position the effect at</param>
	/// <param name="rotation">Rotation of the effect</param>
	public void PlaySuccessHitEffect(Vector3 position, Quaternion rotation) {
		if (!_hitEffectPool.Any()) return;
		
		SuccessHitEffectScript newSuccessHitEffectScript = _hitEffectPool.Dequeue();

		var newSuccessHitEffectTransform = newSuccessHitEffectScript.transform;
		newSuccessHitEffectTransform.position = position;
		newSuccessHitEffectTransform.rotation = rotation;
		
		newSuccessHitEffectScript.PlayEffect();
	}

	public void ReturnSuccessHitToPool(SuccessHitEffectScript returningSuccessHitEffectScript) {
		_hitEffectPool.Enqueue(returningSuccessHitEffectScript);
	}

	/// <summary>
	/// Snaps the mask to its start before tweening, so a tween that was cut short cannot leave it
	/// at a middle position.
	/// </summary>
	private void StartModeEnteringVisuals() {
		lineMaskTransform.localPosition = Vector3.forward * lineMaskStartingPos;

		lineMaskTransform.DOLocalMoveZ(lineMaskEndingPos, enteringVisualsDuration);
		Singleton<GlowCubeScript>.Instance.Show();
	}

	private void StartModeExitingVisuals() {
		lineMaskTransform.localPosition = Vector3.forward * lineMaskEndingPos;

		lineMaskTransform.DOLocalMoveZ(lineMaskStartingPos, exitingVisualsDuration);
		Singleton<GlowCubeScript>.Instance.Hide();
	}

	/// <summary>
	/// The scene's own mask is the first pool entry, so a size of 5 means the original plus 4
	/// clones. A size of 1 or less still leaves the original in the pool.
	/// </summary>
	private void InitializeTapSuccessMaskPool() {
		_tapSuccessMaskPool.Enqueue(tapSuccessMask.transform);

		for (int i = 0; i < sizeOfTapSuccessMaskPool - 1; i++) {
			Transform newSuccessMask = Instantiate(tapSuccessMask, tapSuccessMaskPoolTransform).transform;
			_tapSuccessMaskPool.Enqueue(newSuccessMask);
		}

		foreach (var successMask in _tapSuccessMaskPool) {
			// Masks wait 5 units below their parent until they are used.
			successMask.localPosition = Vector3.down * 5;
		}

		_tapSuccessAnimEndPosZ = _line01.GetComponent<SpriteRenderer>().size.y;
	}

	private void SetupLineColors() {
		leftLineMaterial.SetColor(Emission, SupportClass.Color(Singleton<MusicController>.Instance.LeftVinylPlayerRecordData.Record.RecordAndDancerColor));
		rightLineMaterial.SetColor(Emission, SupportClass.Color(Singleton<MusicController>.Instance.RightVinylPlayerRecordData.Record.RecordAndDancerColor));
	}

	/// <summary>
	/// Picks the X position for the hit line and takes a mask from the pool, making a new one when
	/// none is free.
	/// </summary>
	private void StartTapSuccessVisuals(Lines line) {
		float targetPosX;
		switch (line) {
			case Lines.Left:
				targetPosX = tapSuccessLinePosition01;
				break;
			case Lines.Middle:
				targetPosX = tapSuccessLinePosition02;
				break;
			case Lines.Right:
				targetPosX = tapSuccessLinePosition03;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(line), line, null);
		}

		Transform newTapSuccessVisual = _tapSuccessMaskPool.Count > 0
			? _tapSuccessMaskPool.Dequeue()
			: Instantiate(tapSuccessMask, tapSuccessMaskPoolTransform).transform; 

		newTapSuccessVisual.localPosition = new Vector3(targetPosX, 0);

		StartCoroutine(PlayTapSuccessVisuals(newTapSuccessVisual));

	}

	/// <summary>
	/// Waits until the tween stops playing, then puts the mask back in the pool and parks it below.
	/// </summary>
	private IEnumerator PlayTapSuccessVisuals(Transform maskTransform) {
		var tapHittingAnim = maskTransform.DOMoveZ(_tapSuccessAnimEndPosZ, tapSuccessVisualsDuration);

		while (tapHittingAnim.IsPlaying()) {
			yield return null;
		}
		
		_tapSuccessMaskPool.Enqueue(maskTransform);
		maskTransform.localPosition = Vector3.down * 5;
	}

	private void StartTapFailedVisuals(Lines line) {
		List<SpriteRenderer> mainLineSpriteRenderers;
		switch (line) {
			case Lines.Left:
				mainLineSpriteRenderers = leftLineSpriteRenderers;
				break;
			case Lines.Middle:
				mainLineSpriteRenderers = middleLineSpriteRenderers;
				break;
			case Lines.Right:
				mainLineSpriteRenderers = rightLineSpriteRenderers;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(line), line, null);
		}

		StartCoroutine(PlayTapFailedVisuals(mainLineSpriteRenderers));
	}

	/// <summary>
	/// DOComplete finishes any earlier flash, so repeated misses restart cleanly. Two yoyo loops go
	/// to the end colour and back over twice the duration, and the wait ends once any tween stops
	/// playing, after which the start colour is set.
	/// </summary>
	private IEnumerator PlayTapFailedVisuals(IList<SpriteRenderer> mainLineSpriteRenderers) {
		var anims = new List<Tweener>();
		foreach (var spriteRenderer in mainLineSpriteRenderers) {
			spriteRenderer.DOComplete();
			anims.Add(spriteRenderer.DOColor(tapFailedLineEndColor, tapFailedVisualsDuration).SetLoops(2, LoopType.Yoyo));
		}

		while (anims.All(tweener => tweener.IsPlaying())) {
			yield return null;
		}
		
		foreach (var spriteRenderer in mainLineSpriteRenderers) {
			spriteRenderer.color = tapFailedLineStartingColor;
		}
		
		yield return null;
	}

	/// <summary>
	/// Public because markers and callers report hits and misses by line.
	/// </summary>
	public enum Lines {
		Left,
		Middle,
		Right
	}

	/// <summary>
	/// Stages advance in declared order, except that CrossMissed keeps the stage and
	/// PrimaryCompleted can jump straight to completion.
	/// </summary>
	private enum MixingStages {
		Primary,
		PrimaryDone,
		Secondary,
		MixingComplete
	}
}
