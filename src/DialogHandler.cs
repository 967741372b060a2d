/*
 * Runs a dialog panel that shows colored speech bubbles and speaker portraits. A list of steps is
 * queued and advanced one per forward-button click, while a single step is shown at once; either
 * way ShowText draws it by reusing a small FIFO of bubble objects, picking colors by character and
 * swapping the portrait on the speaker's side. ClearDialog hides portraits, empties bubbles,
 * deactivates the panel and runs a stored finish callback once. Start must run first, since it
 * gathers the portraits that ClearDialog hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogHandler : Singleton<DialogHandler> {
    [SerializeField] private Image leftBrorImage;
    [SerializeField] private Image rightManagerImage;
    [SerializeField] private Image leftDjImage;
    [SerializeField] private Image leftHombreImage;

    [Space]
    [SerializeField] private Transform speechBubblesParent;
    [SerializeField] private GameObject speechBubblePrefab;
    [SerializeField] private Transform imagesParent;

    private Queue<DialogContentStep> _dialogContentSteps = new Queue<DialogContentStep>();
    private Queue<SpeechBubbleScript> _bubbleQueue = new Queue<SpeechBubbleScript>();
    [SerializeField] private int maxBubblesShown = 2;

    private Image[] _allSpeakerImages;
    private Image _activeImageLeft;
    private Image _activeImageRight;

    [Space]
    [SerializeField] private Color managerColor;
    [SerializeField] private Color brorColor;
    [SerializeField] private Color djColor;
    [SerializeField] private Color hombreColor;

    [Space]
    [SerializeField] private Color darkTextColor;
    [SerializeField] private Color lightTextColor;

    [Space]
    [SerializeField] private Button dialogForwardButton;
    [SerializeField] private GameObject dialogParent;
    [SerializeField] private Image dialogBackgroundImage;
    private UnityAction _actionAfterFinished;

    public enum SpeakingCharacters {
        Manager,
        Bror,
        Dj,
        Hombre
    }

    private void Start() {
        _allSpeakerImages = imagesParent.GetComponentsInChildren<Image>();

        ClearDialog();
    }

    public void ShowDialog(List<DialogContentStep> contentSteps) {
        // The list is copied into a fresh queue, dropping any leftover steps; it must hold at
        // least one step, because NextStep dequeues at once and Queue.Dequeue throws on an empty
        // queue.
        _dialogContentSteps = new Queue<DialogContentStep>(contentSteps);
        NextStep();
    }

    /// <summary>
    /// The step queue is left as it is, so the next forward click either continues leftover queued
    /// steps or clears the dialog.
    /// </summary>
    public void ShowDialog(DialogContentStep step) {
        ShowText(step);
    }
    public void ShowDialog(DialogContentStep step, UnityAction actionAfterFinished) {
        // The callback waits until ClearDialog runs with invokeAction true, and a later call to
        // this overload replaces it.
        _actionAfterFinished = actionAfterFinished;
        ShowText(step);
    }

    private void NextStep() {
        ShowText(_dialogContentSteps.Dequeue());
    }

    public void ShowTutorialText(string contentString, SpeakingCharacters character, Constants.LeftRight speakerSide) {
        var contentStep = new DialogContentStep {ContentString = contentString, SpeakerSide = speakerSide, SpeakingCharacter = character};
        ShowText(contentStep, false);
        // ShowText turns the forward button on, so it must be turned off after that call to keep
        // tutorial text from being clicked away.
        dialogForwardButton.enabled = false;
    }

    private void ShowText(DialogContentStep contentStep, bool enableBackground = true) {
        if (!dialogParent.activeInHierarchy) {
            dialogParent.SetActive(true);
        }

        dialogBackgroundImage.enabled = enableBackground;
        dialogForwardButton.enabled = true;

        SpeechBubbleScript newSpeechBubble;
        // Bubbles are created only until maxBubblesShown exist; after that the oldest is reused.
        // With the default 2, the third step reuses the first bubble, which is enqueued again at
        // the back, so the queue stays ordered oldest to newest.
        if (_bubbleQueue.Count < maxBubblesShown) {
            var bubbleGameObject = Instantiate(speechBubblePrefab, speechBubblesParent);
            newSpeechBubble = bubbleGameObject.GetComponent<SpeechBubbleScript>();
        }
        else {
            newSpeechBubble = _bubbleQueue.Dequeue();
        }
        _bubbleQueue.Enqueue(newSpeechBubble);

        // Moves the bubble being shown to sibling index maxBubblesShown - 1, which is index 1 with
        // the default of 2.
        newSpeechBubble.transform.SetSiblingIndex(maxBubblesShown - 1);

        Color bubbleColor;
        Color textColor;

        // A portrait is picked only for the side each character has one: the Manager on the right,
        // the others on the left. Any other side leaves it null, which later hides that side's
        // portrait.
        Image speakingImage = null;
        switch (contentStep.SpeakingCharacter) {
            case SpeakingCharacters.Manager:
                bubbleColor = managerColor;
                textColor = lightTextColor;
                if (contentStep.SpeakerSide == Constants.LeftRight.Right) {
                    speakingImage = rightManagerImage;
                }
                break;
            case SpeakingCharacters.Bror:
                bubbleColor = brorColor;
                textColor = darkTextColor;
                if (contentStep.SpeakerSide == Constants.LeftRight.Left) {
                    speakingImage = leftBrorImage;
                }
                break;
            case SpeakingCharacters.Dj:
                bubbleColor = djColor;
                textColor = lightTextColor;
                if (contentStep.SpeakerSide == Constants.LeftRight.Left) {
                    speakingImage = leftDjImage;
                }
                break;
            case SpeakingCharacters.Hombre:
                bubbleColor = hombreColor;
                textColor = darkTextColor;
                if (contentStep.SpeakerSide == Constants.LeftRight.Left) {
                    speakingImage = leftHombreImage;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("SpeakerSide", contentStep.SpeakerSide, null);
        }

        // Chooses the bubble setup: no click event gives a plain bubble, an event with an empty
        // LabelString gives a button bubble, and any other LabelString, null included since null
        // is not equal to string.Empty, also passes the label.
        if (contentStep.ButtonClickedEvent == null) {
            newSpeechBubble.SetupBubble(contentStep.ContentString, contentStep.SpeakerSide, bubbleColor, textColor, contentStep.FontSizeDifferentiation);
        }
        else {
            if (contentStep.LabelString == string.Empty) {
                newSpeechBubble.SetupBubble(contentStep.ContentString, contentStep.SpeakerSide, bubbleColor, textColor, contentStep.ButtonString, contentStep.ButtonClickedEvent, contentStep.FontSizeDifferentiation);
            }
            else {
                newSpeechBubble.SetupBubble(contentStep.ContentString, contentStep.SpeakerSide, bubbleColor, textColor, contentStep.ButtonString, contentStep.ButtonClickedEvent, contentStep.LabelString, contentStep.FontSizeDifferentiation);
            }
        }

        // The portrait changes only when it differs from the one active on that side: the old one
        // is hidden and the new one, if any, shown. A null pick simply hides that side.
        switch (contentStep.SpeakerSide) {
            case Constants.LeftRight.Right:
                if (speakingImage != _activeImageRight) {
                    if (_activeImageRight != null) _activeImageRight.enabled = false;

                    _activeImageRight = speakingImage;
                    if (speakingImage != null) speakingImage.enabled = true;
                }
                break;
            case Constants.LeftRight.Left:
                if (speakingImage != _activeImageLeft) {
                    if (_activeImageLeft != null) _activeImageLeft.enabled = false;

                    _activeImageLeft = speakingImage;
                    if (speakingImage != null) speakingImage.enabled = true;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException("SpeakerSide", contentStep.SpeakerSide, null);
        }
    }

    public void ClearDialog(bool invokeAction = true) {
        // When the panel is already inactive nothing happens, so the stored callback is neither
        // run nor cleared.
        if (!dialogParent.activeInHierarchy) return;

        foreach (var speakerImage in _allSpeakerImages) {
            speakerImage.enabled = false;
        }

        _activeImageRight = null;
        _activeImageLeft = null;

        // Bubbles are emptied but stay in _bubbleQueue, so later ShowText calls reuse them instead
        // of making new ones.
        var loopList = _bubbleQueue.ToList();
        foreach (var bubble in loopList) {
            bubble.ClearBubble();
        }

        dialogParent.SetActive(false);

        // The callback runs after the panel is hidden and is then reset, so it fires at most once;
        // passing false drops it without running it.
        if (invokeAction && _actionAfterFinished != null) _actionAfterFinished.Invoke();

        _actionAfterFinished = null;
    }

    public void OnClickDialogForward() {
        // Each forward click shows the next queued step; after the last step the next click clears
        // the dialog.
        if (_dialogContentSteps.Any()) NextStep();
        else ClearDialog();
    }

    public class DialogContentStep {
        public string ContentString;
        public string ButtonString = string.Empty;
        /// <summary>
        /// Left null by default, which makes a step with a click event use the labelled bubble
        /// setup.
        /// </summary>
        public string LabelString;

        public SpeakingCharacters SpeakingCharacter;
        public Constants.LeftRight SpeakerSide;

        public int FontSizeDifferentiation = 0;
        /// <summary>
        /// Null means the bubble gets no button.
        /// </summary>
        public UnityAction ButtonClickedEvent = null;
    }
}
