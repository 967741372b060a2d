/*
 * Runs the chapter where the player plays the next pub event alone and is then pointed to the
 * record store. StepSequence switches on Step. Break cases reach a delayed EnableScreenClick call,
 * while returning cases wait for a button enabled after clickBufferSeconds or for a handler that
 * unsubscribes itself, increments Step and re-enters StepSequence. The gig is entered by selecting
 * tutorialGigSetup and loading the Free scene. The loading UI's fade-in advances to step 3, and
 * its fade-out puts GameController in tutorial mode and spawns the tutorial bags. After GigEnded
 * the chapter returns to the pub, sends the player toward the store and marks FirstGig completed.
 */
using UnityEngine;

public class TutorialChapter04 : TutorialChapter
{
    /// <summary>
    /// Selected at Easy difficulty in step 2, just before the Free scene is loaded.
    /// </summary>
    [SerializeField]
    private GigSetupSciptableObject tutorialGigSetup;
    
    #region Hands and Boxes

    /// <summary>
    /// Deactivated in step 1 when the unlocked event is shown; nothing in this class reactivates
    /// it.
    /// </summary>
    [SerializeField]
    private GameObject clubButtonLockScreen;
    /// <summary>
    /// Activated after clickBufferSeconds in step 1, which returns without enabling screen clicks.
    /// </summary>
    [SerializeField]
    private GameObject gig2Button;
    /// <summary>
    /// Activated after clickBufferSeconds in step 6, which also returns without enabling screen
    /// clicks.
    /// </summary>
    [SerializeField]
    private GameObject recordStoreButton;

    #endregion

    protected override void StepSequence()
    {
        switch (Step)
        {
            // Works as in the pub chapter: it starts at once if the pub is active, otherwise it
            // loads the pub and waits for SceneLoaded.
            case 0: // Wait for pub scene
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene() ==
                    UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex((int) Constants.Scenes.LocalPub))
                    StartChapter();
                else
                {
                    Singleton<SceneLoader>.Instance.LoadScene(Constants.Scenes.LocalPub);
                    EventManager.StartListening(EventManager.Events.SceneLoaded, StartChapter);
                }
                return;
            // Shows the map and the club together, unlike the pub chapter, which shows them in
            // separate steps.
            case 1: // Show the unlocked event
                Time.timeScale = 1;
                Singleton<TutorialController>.Instance.ShowMap();
                Singleton<TutorialController>.Instance.ShowClub();
                clubButtonLockScreen.SetActive(false);
                
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-15, 106),new Vector2(1152,609));
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(48, 75), 33, true);
                
                // Talk dialog
                var tutorialIntroDialog = "The next event is now unlocked! Try it on your own, I'll be at the dancefloor.";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_FirstGig_1");
                
                WaitAndStartMethod(clickBufferSeconds, () => { gig2Button.SetActive(true);});
                return;
            case 2:
                // Both loading listeners are registered before the gig is selected and the scene
                // load starts, so they are in place when the loading UI fades.
                StartListening(EventManager.Events.LoadingUiFadedIn, DisableTutorialUi);
                StartListening(EventManager.Events.LoadingUiFadedOut, EnableTutorialMode);
                Singleton<GigSetupHandler>.Instance.SelectGig(tutorialGigSetup, Constants.DifficultyLevel.Easy);
                Singleton<SceneLoader>.Instance.LoadScene(Constants.Scenes.Free);
                return;
            // Clears every hint from step 1, then waits for GigEnded with no further guidance
            // during the gig.
            case 3: // Let the player do the gig
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<TutorialController>.Instance.HideClub();
                Singleton<TutorialController>.Instance.HideMap();
                Singleton<HighlightScript>.Instance.HideHighlight();
                Singleton<HighlightScript>.Instance.HideHand();
                StartListening(EventManager.Events.GigEnded, GigEnded);
                return;
            // Runs after the gig ends and breaks, so a screen click leads on to step 5.
            case 4: // Talk dialog
                tutorialIntroDialog = "Amazing!! You were on fire! I already got another gig booked for you...";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_FirstGig_2");
                break;
            
            case 5: // Move out from gig
                // Goes back to the pub; StartChapter is reused here to advance from step 5 to step
                // 6 on the loading fade-in.
                Singleton<SceneLoader>.Instance.LoadScene(Constants.Scenes.LocalPub);
                StartListening(EventManager.Events.LoadingUiFadedIn,StartChapter);
                return;
            case 6: // Move to map and point at the shop
                Singleton<DialogHandler>.Instance.ClearDialog();
                // ShowMap is given -1200 here, unlike the call without arguments in step 1.
                Singleton<TutorialController>.Instance.ShowMap(-1200);
                    
                // Point at the record store building
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(33, -231f), new Vector2(718, 946));
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(165,-318), 33, true);
                
                tutorialIntroDialog = "...but you need more records first! Lets stop by at the local record store";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                WaitAndStartMethod(clickBufferSeconds, () => { recordStoreButton.SetActive(true);});
                return;
            // Hides the pointers, marks FirstGig completed and reports the chapter complete,
            // without enabling a screen click.
            case 7:
                Singleton<HighlightScript>.Instance.HideHand();
                Singleton<HighlightScript>.Instance.HideHighlight();
                Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.FirstGig);
                Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
                return;
            default:
                return;
        }

        WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
    }

    private void StartChapter()
    {
        EventManager.StopListening(EventManager.Events.SceneLoaded, StartChapter);
        Step++;
        StepSequence();
    }

    /// <summary>
    /// Despite its name, it only unsubscribes and advances from step 2 to step 3; step 3 does the
    /// hiding.
    /// </summary>
    private void DisableTutorialUi()
    {
        EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, DisableTutorialUi);
        Step++;
        StepSequence();
    }

    /// <summary>
    /// Leaves Step unchanged. After the Free scene has faded out, it sets tutorial mode, allows the
    /// tutorial timer and spawns the two tutorial bags. Unlike the pub chapter's SpawnRecords, it
    /// does not disable bag clicks.
    /// </summary>
    private void EnableTutorialMode()
    {
        EventManager.StopListening(EventManager.Events.LoadingUiFadedOut, EnableTutorialMode);
        Singleton<GameController>.Instance.SetTutorialMode();
        Singleton<GameController>.Instance.tutorialAllowTimer = true;

        var recordsList = new System.Collections.Generic.List<RecordCommonScriptableObject[]>();
        recordsList.Add(Singleton<TutorialController>.Instance.tutorialBag01);
        recordsList.Add(Singleton<TutorialController>.Instance.tutorialBag02);
        Singleton<RecordBagHandler>.Instance.SpawnSpecificRecords(recordsList);
    }

    /// <summary>
    /// Moves from step 3 to step 4 once the gig ends.
    /// </summary>
    private void GigEnded()
    {
        EventManager.StopListening(EventManager.Events.GigEnded, GigEnded);
        Step++;
        StepSequence();
    }

    private void LoadTutBack()
    {
        EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, LoadTutBack);
        Step++;
        StepSequence();
    }
}
