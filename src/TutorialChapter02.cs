/*
 * Runs the mixing tutorial as a step machine driven by the inherited Step counter. Each
 * StepSequence call runs the case for the current Step. Cases that end in break turn the
 * screen-click button back on after clickBufferSeconds, so the player's tap through OnClickScreen
 * advances Step. Cases that end in return wait instead for a gig event handler or a timed
 * coroutine. Every handler unsubscribes itself, increments Step and calls StepSequence again, so
 * each subscription advances the chapter once. Around the dialog, the steps pause and resume the
 * gig, move the hand pointer and highlight, and send analytics.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The logic of the first chapter to mix
/// </summary>
public class TutorialChapter02 : TutorialChapter
{
	#region Fields

	/// <summary>
	/// Placed on the left deck in step 1; the second record goes on the right deck in step 2. Both
	/// first pass through GetUpgradeableRecord.
	/// </summary>
	[SerializeField]
	private RecordCommonScriptableObject firstRecordToPlay;
	[SerializeField]
	private RecordCommonScriptableObject secondRecordToPlay;
	/// <summary>
	/// The pointing hand; each step that shows it sets its local position and sometimes its
	/// rotation again.
	/// </summary>
	[SerializeField]
	private RawImage handImage;
	/// <summary>
	/// Activated in step 19 to show the fee screen.
	/// </summary>
	[SerializeField]
	private GameObject gigEndingMenu;
	/// <summary>
	/// Passed to StartTutorialGig in step 0.
	/// </summary>
	[SerializeField]
	private GigSetupSciptableObject gigSetupToUse;

	#endregion

	#region GameContent

	/// <summary>
	/// Executes a step in the chapter and prompts the next step pending tapping on the screen
	/// </summary>
	protected override void StepSequence()
	{
		// Break cases fall through to the click-enable call at the end of the method; return cases
		// leave progress to an event, a delay or nothing.
		switch (Step)
		{
			case 0:
				//Set up the mixing scene and when it's loaded the chapter can start
				Singleton<GigSetupHandler>.Instance.StartTutorialGig(Constants.Scenes.WhereHaus, gigSetupToUse,
					Constants.DifficultyLevel.Tutorial);
				// Subscribed after starting the gig; StartChapter moves to step 1 once the loading
				// UI fades out. StartListening also records the pair so OnDestroy can unsubscribe
				// it if it never fires.
				StartListening(EventManager.Events.LoadingUiFadedOut, StartChapter);
				return;
			case 1:
				//Disable tapping on bags and set 1st record on the 1st player
				Singleton<RecordBagHandler>.Instance.DisableClickOnBags();
				Singleton<GameController>.Instance.TutorialPlaceRecordOnDeck(
					Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(firstRecordToPlay),
					Constants.LeftRight.Left);
				// The variable is declared inside this case but is in scope for the whole switch,
				// so later cases reuse it, each assigning it before use.
				var text = "This is the club! Make as much clubbers dance as possible. Your points are based on that!";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				handImage.rectTransform.localPosition = new Vector2(-152f, 716f);
				handImage.enabled = true;
				Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Mixtutorial_1");
				break;
			case 2:
				Singleton<FpsChecker>.Instance.StartTracking();
				handImage.enabled = false;
				//Set 2nd record
				Singleton<GameController>.Instance.TutorialPlaceRecordOnDeck(
					Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(secondRecordToPlay),
					Constants.LeftRight.Right);
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				text = "Lets wait for the perfect moment to start mixing...";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				// No click-enable here; only MixingModeVisible can advance to step 3.
				StartListening(EventManager.Events.MixingModeVisible, MixingModeVisible);
				return;
			case 3:
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				// Step is advanced before scheduling, so the delayed StepSequence call runs case
				// 4. The 1.5 s wait uses real time, and it cannot be stopped because stopIntented
				// is left false.
				Step++;
				//Wait until the marker is in the middle
				WaitAndStartMethod(1.5f, StepSequence);
				return;
			case 4:
				Singleton<GameController>.Instance.TutorialPauseGig();
				handImage.rectTransform.localPosition = new Vector2(9f, -62f);
				// Stays 0 when the side is null; otherwise the hand tilts -45 degrees for the
				// right marker and 45 for the left.
				var angle = 0;
				switch (Singleton<MixingModeController>.Instance.GetSideOfTheNextMarker())
				{
					case Constants.LeftRight.Right:
						Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(170f, 51f),
							new Vector2(260f, 260f));
						angle = -45;
						break;
					case Constants.LeftRight.Left:
						Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-170f, 51f),
							new Vector2(260f, 260f));
						angle = 45;
						break;
					// No next marker: no highlight is shown and the hand keeps its position with
					// no rotation.
					case null:
						break;
					default:
						// Any other LeftRight value is rejected.
						throw new ArgumentOutOfRangeException();
				}
				//This is where hand points for tapping
				handImage.rectTransform.localRotation = Quaternion.Euler(0f, 0f, angle);
				handImage.enabled = true;
				text = "Ok lets mix two records! Match the beats by tapping the record icon on beat.";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				break;
			case 5:
				handImage.enabled = false;
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				// Resumes the gig paused in step 4, while tapping stays off until
				// MarkerInTheMiddle hands control to step 6.
				Singleton<GameController>.Instance.ContinueGig();
				//Disable tapping decks until called for
				Singleton<GameController>.Instance.TutorialDisableTappingDecks();
				Singleton<HighlightScript>.Instance.HideHighlight();
				// Step 10 reuses the same handler. It removes itself on firing, so the two
				// subscriptions never overlap.
				StartListening(EventManager.Events.MarkerInTheMiddle, MarkerInMiddle);
				return;
			case 6:
				Singleton<GameController>.Instance.TutorialEnableTappingDecks();
				Singleton<GameController>.Instance.TutorialPauseGig();
				//Place the hand on the correct position with the correct angle
				var newPosition = new Vector2();
				angle = 25;
				switch (Singleton<MixingModeController>.Instance.GetSideOfTheNextMarker())
				{
					case Constants.LeftRight.Right:
						newPosition = new Vector2(383f, -388f);
						Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(323f, -362f),
							new Vector2(440f, 440f));
						break;
					case Constants.LeftRight.Left:
						newPosition = new Vector2(-295f, -396f);
						Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-323f, -362f),
							new Vector2(440f, 440f));
						break;
					case null:
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
				handImage.rectTransform.localPosition = newPosition;
				handImage.rectTransform.localRotation = Quaternion.Euler(0f, 0f, angle);
				Singleton<TutorialController>.Instance.PlayHandClick();
				handImage.enabled = true;
				text = "Tap the record now!";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				// MarkerHit advances to step 7. Step 11 listens to the same event with
				// CrossTapSuccess, which advances the same way.
				StartListening(EventManager.Events.MarkerHit, MarkerHit);
				Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Mixtutorial_2");
				return;
			case 7:
				Singleton<HighlightScript>.Instance.HideHighlight();
				handImage.enabled = false;
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				text = "Great! Now tap 3 more times on beat and the records are in sync.";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				break;
			case 8:
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				Singleton<GameController>.Instance.ContinueGig();
				// Waits for the primary mix to succeed, which is the point of the player's further
				// beat taps.
				StartListening(EventManager.Events.MixingSuccessfulPrimary, PrimaryMixingSuccessful);
				return;
			case 9:
				Singleton<GameController>.Instance.TutorialPauseGig();
				text = "Perfect! Lets play them together. Tap the crossfader icon when its over the mixer in the middle.";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Mixtutorial_3");
				break;
			case 10:
				Singleton<GameController>.Instance.TutorialDisableTappingDecks();
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				Singleton<GameController>.Instance.ContinueGig();
				// Tapping is off again until the marker reaches the middle, which then leads to
				// the crossfader prompt in step 11.
				StartListening(EventManager.Events.MarkerInTheMiddle, MarkerInMiddle);
				return;
			case 11:
				Singleton<GameController>.Instance.TutorialEnableTappingDecks();
				Singleton<GameController>.Instance.TutorialPauseGig();
				Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(0f, -362f), new Vector2(440f, 440f));
				//Set the hand position
				handImage.rectTransform.localPosition = new Vector2(62f, -410f);
				handImage.enabled = true;
				text = "Tap the crossfader now to hear both records playing!";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
				// A marker hit here counts as the crossfader tap and advances to step 12.
				StartListening(EventManager.Events.MarkerHit, CrossTapSuccess);
				return;
			case 12:
				Singleton<GameController>.Instance.ContinueGig();
				Singleton<HighlightScript>.Instance.HideHighlight();
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				handImage.enabled = false;
				//Wait a second while mixed to proceed
				WaitAndStartMethod(1f, () =>
				{
					Step++;
					StepSequence();
				});
				return;
			case 13:
				Singleton<GameController>.Instance.TutorialPauseGig();
				text = "Fantastic! Now keep the record in sync by tapping on beat and to score extra points.";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				break;
			case 14:
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				Singleton<GameController>.Instance.ContinueGig();
				// The secondary mix success advances to step 15.
				StartListening(EventManager.Events.MixingSuccessfulSecondary, SecondaryMixingSuccess);
				return;
			case 15:
				Singleton<GameController>.Instance.TutorialPauseGig();
				text = "Not bad! Tap the crossfader once more so we can play another record!";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Mixtutorial_4");
				break;
			case 16:
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				Singleton<GameController>.Instance.ContinueGig();
				// The end of mixing mode advances to 17, which waits another 2 s before the
				// wrap-up text.
				StartListening(EventManager.Events.MixingModeComplete, MixingModeComplete);
				return;
			case 17:
				Step++;
				// After 2 s real time, case 18 runs.
				WaitAndStartMethod(2f, StepSequence);
				return;
			case 18:
				// Ends the frame-rate tracking started in step 2.
				Singleton<FpsChecker>.Instance.StopTrackingAndAdjust();
				Singleton<GameController>.Instance.TutorialPauseGig();
				text = "That's it, you got this! Let's see if you can pick the right records too...";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager,
					Constants.LeftRight.Right);
				Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Mixtutorial_5");
				break;
			case 19:
				gigEndingMenu.SetActive(true);
				//Highlight stars section
				Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(55.5f, 546f), new Vector2(745.6f, 690.6f));
				text = "...but first, here's your fee! You get cash & fame based on your score! You need both to become a superstar!";
				Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
				break;
			case 20:
				Singleton<LoadingUiHandler>.Instance.Show();
				//Can't directly proceed to next chapter if clicked due to nested click events
				StartListening(EventManager.Events.LoadingUiFadedIn, HideAfterLoading);
				return;
			case 21:
				// The mixing stage is saved as completed before the controller is told the chapter
				// is done.
				Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Mixing);
				Singleton<HighlightScript>.Instance.HideHighlight();
				Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
				return;
			// Steps past 21 do nothing and leave the screen click disabled.
			default:
				return;
		}
		// Only reached from break cases. After the buffer, a tap calls OnClickScreen, which
		// disables the button again before incrementing Step, so one tap advances only one step.
		WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
	}

	#endregion

	#region EventHandlers

	/// <summary>
	/// When the game scene is loaded
	/// </summary>
	private void StartChapter()
	{
		// Unsubscribing first means a repeated fade-out event cannot advance the chapter twice;
		// the same pattern holds for every handler below.
		EventManager.StopListening(EventManager.Events.LoadingUiFadedOut, StartChapter);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Mixing mode visible event handler (animation is completed)
	/// </summary>
	private void MixingModeVisible()
	{
		EventManager.StopListening(EventManager.Events.MixingModeVisible, MixingModeVisible);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Event handler when a marker is hit
	/// </summary>
	private void MarkerHit()
	{
		// Fires only for the step 6 subscription; the step 11 subscription to the same event uses
		// CrossTapSuccess instead.
		EventManager.StopListening(EventManager.Events.MarkerHit, MarkerHit);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// When the primary mixing is successful
	/// </summary>
	private void PrimaryMixingSuccessful()
	{
		EventManager.StopListening(EventManager.Events.MixingSuccessfulPrimary, PrimaryMixingSuccessful);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Event handler for when a marker launcher's marker is at the center of a deck
	/// </summary>
	private void MarkerInMiddle()
	{
		// Runs from either step 5 or step 10, moving to 6 or 11 respectively.
		EventManager.StopListening(EventManager.Events.MarkerInTheMiddle, MarkerInMiddle);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Event handler for the mixing of 2 decks at the same time (crossfader only tap)
	/// </summary>
	private void CrossTapSuccess()
	{
		// Same event as MarkerHit but a separate delegate, so removing it leaves any other
		// MarkerHit subscription untouched.
		EventManager.StopListening(EventManager.Events.MarkerHit, CrossTapSuccess);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Event handler for successful secondary mixing
	/// </summary>
	private void SecondaryMixingSuccess()
	{
		EventManager.StopListening(EventManager.Events.MixingSuccessfulSecondary, SecondaryMixingSuccess);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Event handler for the end of mixing
	/// </summary>
	private void MixingModeComplete()
	{
		EventManager.StopListening(EventManager.Events.MixingModeComplete, MixingModeComplete);
		Step++;
		StepSequence();
	}

	/// <summary>
	/// Event handler for the UI fading in
	/// </summary>
	private void HideAfterLoading()
	{
		// Moves from step 20 to 21 once the loading UI covers the screen.
		EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, HideAfterLoading);
		Step++;
		StepSequence();
	}

	#endregion
}
