/*
 * Starts a remote settings fetch when the singleton wakes and caches whether the tutorial feature
 * flag is on. Callers await TutorialEnabled, which returns the cached flag at once or waits for
 * the update or a timeout.
 */
using System.Threading.Tasks;
using UnityEngine;

public class RemoteSettingsHandler : Singleton<RemoteSettingsHandler>
{
	[SerializeField] private float secToTimeout = 10;
	
	private bool _tutorialEnabled = false;

	private bool _settingsReady = false;


	public override void Awake()
	{
		base.Awake();
		FetchRemoteSettings();
	}

	public async Task<bool> TutorialEnabled()	
	{
		var timer = 0f;
		
		// The handler added in Awake takes the update, so only a new fetch is asked for here.
		if(_settingsReady)
			return _tutorialEnabled;
		else
			RemoteSettings.ForceUpdate();
		
		// Waits in steps, adding Time.deltaTime at each step, until the update handler sets the
		// ready flag or more than secToTimeout seconds have accumulated. On timeout the cached
		// value, false unless set, is returned.
		while (timer <= secToTimeout && !_settingsReady)
		{
			timer += Time.deltaTime;
			await new WaitForEndOfFrame();
		}
		
		return _tutorialEnabled;
	}

	void FetchRemoteSettings()
	{
		RemoteSettings.ForceUpdate();
		// The handler both caches the flag and marks the settings ready, so every later update
		// also refreshes the cached value.
		RemoteSettings.Updated += () =>
		{
			GetRemoteSettings();
			_settingsReady = true;
		};
	}

	void GetRemoteSettings()
	{
		_tutorialEnabled = RemoteSettings.GetBool("feature_tutorial_enabled", false);
	}
}
