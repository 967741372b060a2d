/*
 * Fades a loading screen in and out over two seconds each and shows a new protip on each fade-in.
 * Show and Hide start the fade and return its duration for callers to wait on. _showing and
 * _hiding keep a second call of the same kind from running, and each fade raises its event only
 * once finished.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LoadingUiHandler : Singleton<LoadingUiHandler>
{
	 [SerializeField] CanvasGroup _faderCanvasGroup;
	 
	 const float ShowDuration = 2f;
	 const float HideDuration = 2f;

	 bool _showing;
	 bool _hiding;
	 
	 [SerializeField] TMP_Text protipText;
	 [SerializeField] string[] protips;
	 int _latestProtipIndex = -1;

	public float Show()
	{
		StartCoroutine(FadeIn());

		return ShowDuration;
	}

	public float Hide()
	{
		StartCoroutine(FadeOut());
		return HideDuration;
	}

	IEnumerator FadeIn()
	{
		if (_showing) yield break;
		
		_showing = true;
		ShowNewTip();
		
		_faderCanvasGroup.alpha = 0;
		_faderCanvasGroup.gameObject.SetActive(true);
		float lerpTimer = 0;
		
		while (_faderCanvasGroup.alpha < 1)
		{
			// At 60 frames per second each frame adds about 0.0083, so the fade takes about 120
			// frames; unscaled time keeps it running while the time scale is zero.
			lerpTimer += Time.unscaledDeltaTime / ShowDuration;
			_faderCanvasGroup.alpha = Mathf.Lerp(0, 1, lerpTimer);
			
			yield return null;
		}
		
		EventManager.TriggerEvent(EventManager.Events.LoadingUiFadedIn);
		_showing = false;
		yield return null;
	}

	IEnumerator FadeOut()
	{
		if (_hiding) yield break;
		
		_hiding = true;
		
		// A fade-out waits for any running fade-in to finish before starting from full opacity.
		while (_showing)
		{
			yield return null;
		}
		
		_faderCanvasGroup.alpha = 1;
		yield return null;
		float lerpTimer = 0;
		
		// Fading out takes about two seconds; only afterwards is the object turned off and the
		// event sent. A fade-in started meanwhile takes over and keeps the screen shown.
		while (_faderCanvasGroup.alpha > 0 && !_showing)
		{
			lerpTimer += Time.unscaledDeltaTime / HideDuration;
			_faderCanvasGroup.alpha = Mathf.Lerp(1, 0, lerpTimer);
			
			yield return null;
		}
		
		if (_showing)
		{
			_hiding = false;
			yield break;
		}
		
		_faderCanvasGroup.gameObject.SetActive(false);
		
		EventManager.TriggerEvent(EventManager.Events.LoadingUiFadedOut);
		_hiding = false;
		yield return null;
	}

	void ShowNewTip()
	{
		int index = GetNewIndex();
		
		if (index == -1) return;
		
		_latestProtipIndex = index;
		protipText.text = "Protip:\n" + protips[index];
		return;
		
		// Returns -1 with no tips; otherwise starts at 0 and draws only while it equals the last
		// index, so after tip 0 it picks 1 or 2 of three tips, after any other tip it returns 0,
		// and with one tip it returns 0 again.
		int GetNewIndex()
		{
			if (protips.Length == 0) return -1;
			
			int i = 0;

			while (i == _latestProtipIndex)
			{
				if (protips.Length <= 1)
				{
					return protips.Length > 0 ? 0 : -1;
				}

				i = Random.Range(0, protips.Length);
			}

			return i;
		}
	}
}
