using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logic for the intro chapter
/// </summary>
public class TutorialChapter01 : TutorialChapter
{
	#region Fields

	//The background that should appear to set the mood
	[SerializeField]
	private Image backgroundImage;

	#endregion

	#region GameContent

	/// <summary>
	/// Executes a step in the chapter and prompts the next step pending tapping on the screen
	/// </summary>
	protected override void StepSequence()
    {
	    // Steps that return skip the shared re-enable at the end: they advance on a game event
	    // instead of a screen tap.
	    switch (Step)
	    {
		    case 0:
			    Singleton<DialogHandler>.Instance.ShowTutorialText("Hey! You there carrying that record bag, are you a DJ?", DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
			    //Track when the user starts the tutorial
			    Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Intro_1");
			    break;
			case 1:
				Singleton<DialogHandler>.Instance.ShowTutorialText("Ummm.. Yeah, I am!", DialogHandler.SpeakingCharacters.Dj, Constants.LeftRight.Left);
				break;
			case 2:
				Singleton<DialogHandler>.Instance.ShowTutorialText("You look like you need a manager. Lets see how you mix!",
					DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
				break;
			// Loading scene 4 continues only through the fade events; the tap button stays
			// disabled until the fade out advances to step 4.
			case 3:
				// Fade in hides the dialog and background while the screen is covered; fade out
				// advances the step once the new scene is visible.
				StartListening(EventManager.Events.LoadingUiFadedIn, ClearScreen);
				StartListening(EventManager.Events.LoadingUiFadedOut, CalibrationScene);
				Singleton<SceneLoader>.Instance.LoadScene(4);
				return;
			case 4:
				Singleton<DelayAdjustmentController>.Instance.SetTutorialMode();
				Singleton<DialogHandler>.Instance.ShowTutorialText("But first lets calibrate the audio! Follow the instructions and tap the door.", DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
				break;
			// The tap button is hidden, not just disabled, so taps reach the calibration controls;
			// only the calibration exit event advances.
			case 5:
				screenClickButton.gameObject.SetActive(false);
				Singleton<DialogHandler>.Instance.ClearDialog(true);
				StartListening(EventManager.Events.CalibrationExit, CalibrationExit);
				return;
		    // Ends the chapter; later steps fall to default and do nothing.
		    case 6:
			    Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Intro_2");
			    Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
			    return;
		    default:
			    return;
	    }
	    WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
    }

    #endregion

    #region EventHandlerMethods

    /// <summary>
    /// When the calibration scene is loaded
    /// </summary>
    private void CalibrationScene()
    {
	    // Unsubscribes before advancing so a repeated fade event cannot advance twice.
	    EventManager.StopListening(EventManager.Events.LoadingUiFadedOut, CalibrationScene);
	    Step++;
	    StepSequence();
    }

    /// <summary>
    /// Clear the screen and disable the image
    /// </summary>
    private void ClearScreen()
    {
	    EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, ClearScreen);
	    backgroundImage.enabled = false;
	    Singleton<DialogHandler>.Instance.ClearDialog(true);
    }

    /// <summary>
    /// Event when calibration is complete
    /// </summary>
    private void CalibrationExit()
    {
	    // One-shot: unsubscribed before advancing so a second exit event does not skip the final
	    // step.
	    EventManager.StopListening(EventManager.Events.CalibrationExit, CalibrationExit);
	    Step++;
	    StepSequence();
    }
    #endregion
}
