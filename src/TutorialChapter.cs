using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The class that is called when a chapter is being played
/// </summary>
public abstract class TutorialChapter : MonoBehaviour
{
	#region Fields

	//the button that is enabled most of the time to enable the clicking on the scene
	[SerializeField]
	protected Button screenClickButton;
	//the current step of the chapter played
	protected int Step;
	//the chapter index related to the chapter played
	[SerializeField]
	protected int chapterIndex;
	//temporary disable for screen click after tap to not double tap on the same thing and skip the tutorial elements
	[SerializeField]
	protected float clickBufferSeconds = 0.2f;
	//Coroutine waiting for some time to start a method -> added to be able to stop the method from happening
	private Coroutine _coroutine;
	//Event handler events and their method
	protected Dictionary<EventManager.Events, UnityAction> _listeningEvents = new Dictionary<EventManager.Events, UnityAction>();

	#endregion

	#region GameContent

	/// <summary>
	/// A custom delegate method prototype
	/// </summary>
	protected delegate void DelegateMethod();

	/// <summary>
	/// The method responsible for the steps in the current chapter. 1 complete step prompts the next step and the same method is called
	/// </summary>
	protected abstract void StepSequence();

	#endregion

	#region UnityFunctions

	/// <summary>
	/// Enable the sequence for a chapter and clear the screen
	/// </summary>
	protected void OnEnable()
	{
		// The tap button starts non-interactive so a tap before the first step's buffer elapses
		// cannot advance past step 0.
		DisableScreenClick();
		StepSequence();
	}

	#endregion

	#region Methods

	/// <summary>
	/// Buffer in case some tap is double registered
	/// </summary>
	public void OnClickScreen()
	{
		// Disabling first means a second tap registered before the buffer re-enables the button
		// cannot skip a step; each step that ends with break re-enables it after
		// clickBufferSeconds.
		DisableScreenClick();
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Called via an OnClick() event -> hide the button calling the event and proceed to the next step
	/// </summary>
	/// <param name="button">the button to hide</param>
	public void OnButtonClick(GameObject button)
	{
		// The spotlight button hides itself; the screen tap button is left as it was.
		button.SetActive(false);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Wait before calling a method
	/// </summary>
	/// <param name="secondsToWait">seconds to wait</param>
	/// <param name="method">what method to call after given seconds</param>
	/// <param name="stopIntented">if the method should be wrapped in a coroutine to be able to stop it before it happens</param>
	protected void WaitAndStartMethod(float secondsToWait, DelegateMethod method, bool stopIntented = false)
	{
		// Only one stoppable wait is tracked; starting a second stoppable wait overwrites the
		// handle, so the earlier one can no longer be stopped through it.
		if (stopIntented)
		{
			_coroutine = StartCoroutine(EnumeratorWaitAndStartMethod(secondsToWait, method, true));
		}
		else
		{
			StartCoroutine(EnumeratorWaitAndStartMethod(secondsToWait, method));
		}
	}

	/// <summary>
	/// Independent executioning of method after waited for seconds
	/// </summary>
	/// <param name="secondsToWait">seconds to wait</param>
	/// <param name="method">what method to call after given seconds</param>
	/// <param name="stopIntented">if the method should be wrapped in a coroutine to be able to stop it before it happens</param>
	private IEnumerator EnumeratorWaitAndStartMethod(float secondsToWait, DelegateMethod method, bool stopIntented = false)
	{
		// Realtime wait keeps counting while the gig is paused via timeScale, so delayed steps
		// still fire during tutorial pauses.
		yield return new WaitForSecondsRealtime(secondsToWait);
		method();
		if (stopIntented)
		{
			// Cleared after the method runs so a later stop does not target a finished coroutine.
			_coroutine = null;
		}
		yield return null;
	}

	/// <summary>
	/// Enable a spotlight button on the screen to progress
	/// </summary>
	/// <param name="button">the button to enable</param>
	protected void EnableSpecificButton(GameObject button)
	{
		button.SetActive(true);
	}

	/// <summary>
	/// Enable the tap on screen button
	/// </summary>
	protected void EnableScreenClick()
	{
		screenClickButton.interactable = true;
	}

	/// <summary>
	/// Disable the screen tap button
	/// </summary>
	private void DisableScreenClick()
	{
		screenClickButton.interactable = false;
	}

	/// <summary>
	/// Stop the currently running coroutine
	/// </summary>
	private void StopCurrentCoroutine()
	{
		// Nothing to stop when no stoppable wait is pending.
		if (_coroutine == null) return;
		StopCoroutine(_coroutine);
		_coroutine = null;
	}

	/// <summary>
	/// Starts a listener for a given event
	/// </summary>
	/// <param name="eventToListen">the event type to listen for</param>
	/// <param name="action">the function to subscribe to the event</param>
	protected void StartListening(EventManager.Events eventToListen, UnityAction action)
	{
		EventManager.StartListening(eventToListen, action);
		// Only the latest action per event is remembered, so an earlier subscription for the same
		// event will not be removed on destroy.
		if (_listeningEvents.ContainsKey(eventToListen))
		{
			_listeningEvents[eventToListen] = action;
		}
		else
		{
			_listeningEvents.Add(eventToListen, action);
		}
	}

	/// <summary>
	/// Unsubscribes every remembered listener so events raised after this chapter is gone do not
	/// call into a destroyed object.
	/// </summary>
	protected void OnDestroy()
	{
		// Iterates a copy so the loop is not invalidated if unsubscribing touches the dictionary.
		var copy = _listeningEvents.ToList();
		foreach (var kvp in copy)
		{
			EventManager.StopListening(kvp.Key, kvp.Value);
		}
	}

	#endregion
}
