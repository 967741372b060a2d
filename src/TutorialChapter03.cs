/*
 * Runs the pub tutorial chapter as a step machine. StepSequence switches on the inherited Step
 * counter, and each case either shows highlights, hand pointers and manager dialog, or waits for
 * something to happen. Cases that end in break fall through to a delayed EnableScreenClick call.
 * Cases that return skip that call and wait instead for a button enabled after clickBufferSeconds,
 * a timed re-entry, or an event handler. Each handler unsubscribes itself, increments Step and
 * re-enters StepSequence, so the listener a case registers decides when the next case runs. From
 * step 4 on, the chapter drives a real tutorial gig, pausing and resuming it around explanations
 * and using the latest record on deck to place highlights and pointers.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialChapter03 : TutorialChapter
{
    #region Private

    /// <summary>
    /// Holds the hand image returned by ShowHand in step 1. Later ShowHand calls do not reassign
    /// it, so RecordDraggingAnimation in steps 7 and 16 tweens this same image.
    /// </summary>
    private UnityEngine.UI.RawImage _handImage;

    #endregion

    /// <summary>
    /// Activated in step 19 together with the final highlight; nothing in this class deactivates
    /// it.
    /// </summary>
    [SerializeField]
    private GameObject endingParent;  
    #region Hands and Boxes

    /// <summary>
    /// Activated by step 1 only after clickBufferSeconds. Step 1 returns without the trailing
    /// screen-click call, so this button is the one thing that step turns on.
    /// </summary>
    [SerializeField]
    private GameObject localPubButton;
    /// <summary>
    /// Activated the same way by step 3, which also returns without enabling screen clicks.
    /// </summary>
    [SerializeField]
    private GameObject gig1FlyerButton;
    
    #endregion
    
    /// <summary>
    /// Passed to StartTutorialGig in step 4 together with the Free scene and Easy difficulty.
    /// </summary>
    [SerializeField]
    private GigSetupSciptableObject gigSetupToUse;

    /// <summary>
    /// Driven by Step and re-entered by the event handlers below and by the delayed StepSequence
    /// calls in steps 8 and 18.
    /// </summary>
    protected override void StepSequence()
    {
        switch (Step)
        {
            case 0: // Wait for pub scene
                // Scenes are compared by build index. If the pub is already active, StartChapter
                // moves to step 1 at once; otherwise the pub is loaded and StartChapter waits for
                // SceneLoaded.
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene() ==
                    UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex((int) Constants.Scenes.LocalPub))
                    StartChapter();
                else
                {
                    Singleton<SceneLoader>.Instance.LoadScene(Constants.Scenes.LocalPub);
                    StartListening(EventManager.Events.SceneLoaded, StartChapter);
                }
                return;
            // Time.timeScale is reset to 1 first, because the WaitForSeconds waits in
            // RecordDraggingAnimation run on scaled time.
            case 1:
                // Show the pub in the map
                Time.timeScale = 1;
                Singleton<TutorialController>.Instance.ShowMap();
                
                // Highlight it
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-131, -404),new Vector2(699.6f,701.7f));
                // This is the only ShowHand result the class stores; it is the image moved by the
                // dragging animation.
                _handImage = Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-25,-367), 34, true);
                
                // Talk dialog
                var tutorialIntroDialog = "Every Superstar DJ had a humble start. Lets see if the local pub needs a DJ.";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);

                // The analytics tags _PubIntro_1 to _PubIntro_4 are sent in steps 1, 5, 14 and 19.
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_PubIntro_1");
                
                WaitAndStartMethod(clickBufferSeconds, () => { localPubButton.SetActive(true); });
                return;
            // Clears step 1's dialog and hand and shows the club events. The case ends with break,
            // so the delayed screen click leads on to step 3.
            case 2:
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Show the pub events
                Singleton<TutorialController>.Instance.ShowClub();
                
                // Highlight it
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(0, 559.4f),new Vector2(1225.3f,513.7f));
                // The hand from step 1 is hidden here and a new one appears in step 3, whose
                // result is not stored.
                Singleton<HighlightScript>.Instance.HideHand();
                
                // Talk dialog
                tutorialIntroDialog = "Here's the events you can play. You unlock new events if you play well enough!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                break;
            case 3:
                // Highlight it
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-172f,366), 38, true);
                
                // Talk dialog
                tutorialIntroDialog = "Your performance is rated with smileys which unlocks the events. Tap the flier to play the event!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                WaitAndStartMethod(clickBufferSeconds, () => { gig1FlyerButton.SetActive(true); });
                return;
            // Clears the dialog and hands control to the gig loading. GigStarted advances the Step
            // while SpawnRecords fills the bags, and both are triggered by loading UI fades.
            case 4:
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Starts the tutorial gig
                Singleton<GigSetupHandler>.Instance.StartTutorialGig(Constants.Scenes.Free,gigSetupToUse, Constants.DifficultyLevel.Easy);
                // LoadingUiFadedIn moves the chapter to step 5, once: GigStarted unregisters itself.
                StartListening(EventManager.Events.LoadingUiFadedIn, GigStarted);
                // Registered in the same step, so the bags are filled on the fade-out after the
                // gig scene is visible.
                StartListening(EventManager.Events.LoadingUiFadedOut, SpawnRecords);
                return;
            case 5:
                // Highlight the bags
                Singleton<HighlightScript>.Instance.HideHand();
                // The map and club views shown in steps 1 and 2 are hidden now that the gig is
                // running.
                Singleton<TutorialController>.Instance.HideMap();
                Singleton<TutorialController>.Instance.HideClub();
                // This is the same rectangle around the bags that step 14 uses again.
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-153, -703.15f),new Vector2(516.2f,513.7f));
                
                // Talk dialog
                tutorialIntroDialog = "Lets start the party! Pick a record from your bag, and drag it to either of the decks.";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_PubIntro_2");
                break;
            case 6:
                // The bags become clickable only here, because SpawnRecords disabled them.
                // BagOpened then moves the chapter to step 7.
                Singleton<RecordBagHandler>.Instance.EnableClickOnBags();
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-102f,-791), 34, false);
                StartListening(EventManager.Events.BagOpened, BagOpened);
                return;
            case 7://Open bag
                // The animation is tied to the current Step value (7) and stops once RecordChosen
                // advances Step.
                StartCoroutine(RecordDraggingAnimation(Step));
                Singleton<HighlightScript>.Instance.HideHighlight();
                StartListening(EventManager.Events.RecordPlacedToDeck, RecordChosen);
                return;
            // Step is incremented before the 3-second delayed StepSequence, so step 9 starts by
            // itself without a screen click. The bags stay unclickable until step 15.
            case 8:
                Singleton<HighlightScript>.Instance.HideHand();
                Singleton<RecordBagHandler>.Instance.DisableClickOnBags();
                Step++;
                WaitAndStartMethod(3f, StepSequence);
                return;
            case 9:
                Singleton<RecordBagHandler>.Instance.CloseBags();
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Pauses the gig for the explanations; step 12 resumes it with ContinueGig.
                Singleton<GameController>.Instance.TutorialPauseGig();

                var latestRecordColor = Singleton<GameController>.Instance.LatestRecordOnDeck.Record.RecordAndDancerColor;
                // The highlight depends on the record colour. Blue and Pink each get their own
                // rectangle, Yellow and Cyan show none, and any other value throws
                // ArgumentOutOfRangeException.
                switch (latestRecordColor)
                {
                    case Constants.RecordAndDancerColors.Blue:
                        Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(0, 268),new Vector2(424.5f,587));
                        break;
                    case Constants.RecordAndDancerColors.Yellow:
                        break;
                    case Constants.RecordAndDancerColors.Pink:
                        Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(105, 152.4f),new Vector2(968.7f,929.4f));
                        break;
                    case Constants.RecordAndDancerColors.Cyan:
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }

                // The enum name is inserted twice; Pink gives "You picked Pink record so now
                // clubbers with Pink clothes will start dancing."
                var pickedColor = latestRecordColor.ToString();
                // Talk dialog
                tutorialIntroDialog = "You picked " + pickedColor + " record so now clubbers with "+ pickedColor +" clothes will start dancing.";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                break;
            case 10:
                var placedRecordColor = Singleton<GameController>.Instance.LatestRecordOnDeck.Record.RecordAndDancerColor;
                var position = Vector2.zero;
                // Sets the hand position from the same colour: Blue gives (112,353) and Pink gives
                // (155,322). Yellow and Cyan leave it at Vector2.zero, and other values throw.
                switch (placedRecordColor)
                {
                    case Constants.RecordAndDancerColors.Blue:
                        position = new Vector2(112, 353);
                        break;
                    case Constants.RecordAndDancerColors.Yellow:
                        break;
                    case Constants.RecordAndDancerColors.Pink:
                        position = new Vector2(155, 322);
                        break;
                    case Constants.RecordAndDancerColors.Cyan:
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
                
                Singleton<HighlightScript>.Instance.ShowHand(position, 34, false);
                
                // Talk dialog
                tutorialIntroDialog = "Depending on the color of the record the bars on top of the clubbers fills up or depletes";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                break;
            case 11:
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Talk dialog
                tutorialIntroDialog = "If the bar hits zero the clubber leaves the dancefloor, but lets see what happens when it fills all the way up";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                break;    
            case 12:
                // Resumes the gig paused in step 9; DancerHitsPermanent advances to step 13 when a
                // dancer turns permanent.
                Singleton<GameController>.Instance.ContinueGig();
                StartListening(EventManager.Events.DancerPermanent, DancerHitsPermanent);
                return;
            case 13:
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<HighlightScript>.Instance.HideHand();
                // Talk dialog
                tutorialIntroDialog = "Wow! This means the clubber will stay on the dancefloor for the rest of your set bringing extra points.";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                break;  
            case 14:
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Highlight the bags
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-153, -703.15f),new Vector2(516.2f,513.7f));

                // Talk dialog
                tutorialIntroDialog =
                    "Now try to get more clubbers dance and mix another record!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_PubIntro_3");
                break;
            // The second round repeats steps 6 and 7 with the same BagOpened and RecordChosen
            // handlers. This time PlayHandClick runs first and ShowHand gets true instead of
            // false.
            case 15:
                Singleton<RecordBagHandler>.Instance.EnableClickOnBags();
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<TutorialController>.Instance.PlayHandClick();
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-102f,-791), 34, true);
                StartListening(EventManager.Events.BagOpened, BagOpened);
                return;
            case 16:
                // Receives 16, and its start positions now depend on the record placed in the
                // first round.
                StartCoroutine(RecordDraggingAnimation(Step));
                Singleton<HighlightScript>.Instance.HideHighlight();
                StartListening(EventManager.Events.RecordPlacedToDeck, RecordChosen);
                return;
            case 17:
                Singleton<HighlightScript>.Instance.HideHand();
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<HighlightScript>.Instance.HideHighlight();
                // MixingComplete advances to step 18 once the mixing mode ends.
                StartListening(EventManager.Events.MixingModeComplete, MixingComplete);
                return;
            case 18:
                // Uses the same self-advancing pattern as step 8, with a 2-second delay before
                // step 19.
                Step++;
                WaitAndStartMethod(2f, StepSequence);
                return;
            case 19:
                // Pauses the gig again before the ending panel and the smiley highlight are shown.
                Singleton<GameController>.Instance.TutorialPauseGig();
                endingParent.SetActive(true);
                // Highlight it
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(22, 617.1f), new Vector2(749.6f, 191.5f));

                // Talk dialog
                tutorialIntroDialog = "Awesome! You received full three smileys. That will get you booked to the next event!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialIntroDialog, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_PubIntro_4");
                break;
            case 20:
                // Shows the loading UI; HideAfterEnd moves on to step 21 when it has faded in.
                Singleton<LoadingUiHandler>.Instance.Show();
                StartListening(EventManager.Events.LoadingUiFadedIn, HideAfterEnd);
                return;
            case 21:
                // Marks FloorAction completed, hides the highlight and reports the chapter
                // complete. It returns, so no screen click is enabled.
                Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.FloorAction);
                Singleton<HighlightScript>.Instance.HideHighlight();
                Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
                return;
            // Steps past 21 do nothing and enable no click.
            default:
                return;
        }

        // Only cases that break reach this: steps 2, 5, 9, 10, 11, 13, 14 and 19.
        WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
    }

    /// <summary>
    /// StopListening runs before Step++. A later SceneLoaded therefore cannot advance the chapter
    /// again, and this handler moves only from step 0 to step 1.
    /// </summary>
    private void StartChapter()
    {
        EventManager.StopListening(EventManager.Events.SceneLoaded, StartChapter);
        Step++;
        StepSequence();
    }

    /// <summary>
    /// Follows the same pattern for the gig's loading fade-in, moving from step 4 to step 5.
    /// </summary>
    private void GigStarted()
    {
        EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, GigStarted);
        Step++;
        StepSequence();
    }

    /// <summary>
    /// Runs once on the fade-out registered in step 4. It fills two bags from tutorialBag01 and
    /// tutorialBag02 and disables bag clicks until step 6 turns them on. It leaves Step alone.
    /// </summary>
    private void SpawnRecords()
    {
        EventManager.StopListening(EventManager.Events.LoadingUiFadedOut, SpawnRecords);
        var recordsList = new System.Collections.Generic.List<RecordCommonScriptableObject[]>();
        recordsList.Add(Singleton<TutorialController>.Instance.tutorialBag01);
        recordsList.Add(Singleton<TutorialController>.Instance.tutorialBag02);
        Singleton<RecordBagHandler>.Instance.SpawnSpecificRecords(recordsList);
        Singleton<RecordBagHandler>.Instance.DisableClickOnBags();
    }
    
    /// <summary>
    /// This handler is shared by steps 6 and 15, moving to step 7 and step 16 respectively.
    /// </summary>
    private void BagOpened()
    {
        EventManager.StopListening(EventManager.Events.BagOpened, BagOpened);
        Step++;
        StepSequence();
    }
    
    /// <summary>
    /// This handler is shared by steps 7 and 16. The Step change also ends the dragging animation
    /// started in that step.
    /// </summary>
    private void RecordChosen()
    {
        EventManager.StopListening(EventManager.Events.RecordPlacedToDeck, RecordChosen);
        Step++;
        StepSequence();
    }
    
    /// <summary>
    /// Moves from step 12 to step 13.
    /// </summary>
    private void DancerHitsPermanent()
    {
        EventManager.StopListening(EventManager.Events.DancerPermanent, DancerHitsPermanent);
        Step++;
        StepSequence();
    }
    
    /// <summary>
    /// Moves from step 17 to step 18.
    /// </summary>
    private void MixingComplete()
    {
        EventManager.StopListening(EventManager.Events.MixingModeComplete, MixingComplete);
        Step++;
        StepSequence();
    }

    /// <summary>
    /// Moves from step 20 to step 21 after the closing loading UI has faded in.
    /// </summary>
    private void HideAfterEnd()
    {
        EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, HideAfterEnd);
        Step++;
        StepSequence();
    }

    /// <summary>
    /// Demonstrates dragging by looping the stored hand image while Step still equals the step
    /// passed in. Each pass snaps to startPos1, waits 1 s, jumps to endPos over 2 s, waits 1 s,
    /// then does the same from startPos2, about 8 s in all.
    /// </summary>
    private System.Collections.IEnumerator RecordDraggingAnimation(int step)
    {
        // PointWithHand is called once before the loop starts.
        Singleton<TutorialController>.Instance.PointWithHand();

        Vector2 endPos;
        // Right and null both give (-292,-411), and Left gives (350,-411); any other value throws
        // ArgumentOutOfRangeException.
        switch (Singleton<GameController>.Instance.GetMainPlayerSide())
        {
            case Constants.LeftRight.Right:
                endPos = new Vector2(-292,-411);
                break;
            case Constants.LeftRight.Left:
                endPos = new Vector2(350,-411);
                break;
            case null:
                endPos = new Vector2(-292,-411);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        
        // Change start and end points based on if there is already a record on deck
        Vector2 startPos1;
        Vector2 startPos2;

        // With no record on deck, or a Blue one, both starts use y 448; otherwise they drop to y
        // 14. The x values stay -2 and 443 either way.
        if (Singleton<GameController>.Instance.LatestRecordOnDeck == null
            || Singleton<GameController>.Instance.LatestRecordOnDeck.Record.RecordAndDancerColor ==
            Constants.RecordAndDancerColors.Blue)
        {
            startPos1 = new Vector2(-2, 448);
            startPos2 = new Vector2(443, 448);
        }
        else
        {
            startPos1 = new Vector2(-2, 14);
            startPos2 = new Vector2(443, 14);
        }
        
        // Step is checked only here and after the first half, once the waits are over. After Step
        // changes, the hand can therefore finish its current jump and pause, up to about 4 s,
        // before the loop exits.
        while (step == Step)
        {
            // A zero-duration DOLocalMove snaps the hand straight to the start point.
            _handImage.rectTransform.DOLocalMove(startPos1, 0);
            yield return new WaitForSeconds(1f);
            // This is a single jump of power 300 lasting 2 seconds.
            var tween = _handImage.rectTransform.DOLocalJump(endPos, 300, 1, 2f);
            yield return tween.WaitForCompletion();
            yield return new WaitForSeconds(1f);
            if (step != Step)
                break;

            _handImage.rectTransform.DOLocalMove(startPos2, 0);
            yield return new WaitForSeconds(1f);
            tween = _handImage.rectTransform.DOLocalJump(endPos, 300, 1, 2f);
            yield return tween.WaitForCompletion();
            yield return new WaitForSeconds(1f);    
        }

        // Kills any tweens still running on the hand's rect transform once the loop has ended.
        _handImage.rectTransform.DOKill();
        yield return null;
    }
}
