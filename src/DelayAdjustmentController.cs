/*
 * Lets the player calibrate audio event latency. The saved delay is loaded at start, and every
 * change is clamped to the configured range, applied to the Koreographer event delay, converted to
 * samples for the latency marker, shown in milliseconds and saved. A coroutine hides the loading
 * UI and then starts the music. Exiting stops playback, raises a calibration-exit event and loads
 * scene 0 unless tutorial mode was set.
 */
using System.Collections;
using System.Collections.Generic;
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;
using UnityEngine.UI;

public class DelayAdjustmentController : Singleton<DelayAdjustmentController> {

	[SerializeField] LatencyMarker latencyMarker;

	[SerializeField] double minDelayInSeconds = 0.010;
	[SerializeField] double maxDelayInSeconds = 0.400;

	private double _delayInSeconds;

	private Koreographer _myKoreographer;
	private SimpleMusicPlayer _musicPlayer;

	[SerializeField] Transform targetBoxTransform;

	[Header("UI Objects")]
	[SerializeField] Text delayText;

	private bool _tutorialMode;


	void Start () {
		_myKoreographer = GetComponent<Koreographer>();
		_musicPlayer = GetComponent<SimpleMusicPlayer>();

		SetDelay(Singleton<GameDataHandler>.Instance.SavedDelayInSeconds); //this is the first time we set the delay, so it sets to saved delay here

		_myKoreographer.EventDelayInSeconds = (float)_delayInSeconds;

		latencyMarker.SetupMarker(_myKoreographer, _musicPlayer, targetBoxTransform.localPosition.y);

		StartCoroutine(DelayedStart());
	}

	IEnumerator DelayedStart()
	{
		yield return new WaitForSeconds (1f);

		// Hide returns how many seconds to wait before playback starts.
		float secondUntilStart = Singleton<LoadingUiHandler>.Instance.Hide ();

		yield return new WaitForSeconds (secondUntilStart);

		_musicPlayer.Play ();
		yield return null;
	}

	public void ChangeDelay(int millisSeconds)
	{
		// For example, 5 adds 0.005 seconds before clamping.
		double change = millisSeconds / 1000.0;
		SetDelay (_delayInSeconds + change);
	}


	void SetDelay(double delay)
	{
		_delayInSeconds = SupportClass.Clamp (delay, minDelayInSeconds, maxDelayInSeconds);

		// A delay of 0.010 seconds is shown as "0ms" and 0.400 seconds as "390ms".
		delayText.text = ((_delayInSeconds-0.010)*1000.0).ToString ("0.") + "ms";

		_myKoreographer.EventDelayInSeconds = (float)_delayInSeconds;
		latencyMarker.delayInSamples = GetAudioDelayInSamples ();

		Singleton<GameDataHandler>.Instance.SaveDelay (_delayInSeconds);
	}

	public void ExitScene()
	{
		_musicPlayer.Stop ();

		EventManager.TriggerEvent (EventManager.Events.CalibrationExit);

		if (!_tutorialMode) {
			Singleton<SceneLoader>.Instance.LoadScene (0);
		}
	}
		

	int GetAudioDelayInSamples()
	{
		// For example, 441000 samples over 10 seconds with a 0.1 second delay gives 4410 samples.
		return Mathf.RoundToInt(Singleton<RecordBank>.Instance.GetRecordSampleLength () * ((float)_delayInSeconds/Singleton<RecordBank>.Instance.GetRecordLength ()));
	}

	public void SetTutorialMode()
	{
		_tutorialMode = true;
	}
}
