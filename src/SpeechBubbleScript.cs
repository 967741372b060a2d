/*
 * Shows and hides a speech bubble with text, colours, a side, an optional button and an optional
 * label. The three SetupBubble overloads chain downward. The label overload fills and shows the
 * label, then calls the button overload, which rewires and shows the button, then calls the base
 * overload. The base overload sets the text, font size and colours, flips the bubble to the
 * requested side and restarts the show animation. ClearBubble hides the label, button, text and
 * bubble image. A setup without a label or button leaves those parts as they were.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using TMPro;
using UnityEngine.UI.Extensions;

public class SpeechBubbleScript : MonoBehaviour
{
    [SerializeField] private Text myContent;
    [SerializeField] private Image myBubbleImage;
    [SerializeField] private UIFlippable myFlip;
    [SerializeField] private Animator myAnimator;
    [SerializeField] private Button button;
    [SerializeField] private TMP_Text buttonText;

    private const string BubbleShowAnimString = "BubbleShowAnim";
    /// <summary>
    /// Hash of the show-animation state, computed on the first setup; 0 means it has not been
    /// computed yet.
    /// </summary>
    private int _bubbleShowAnimHash;

    [SerializeField] private TMP_Text labelText;
    [SerializeField] private GameObject labelParent;

    [SerializeField] private int defaultFontSize = 40;

    /// <summary>
    /// The listener added by the last button setup, kept so the next one can remove it.
    /// </summary>
    private UnityAction _buttonEvent;

    public void SetupBubble(string content, Constants.LeftRight bubbleSide, Color bubbleColor, Color textColor, string buttonString, UnityAction buttonEvent, string labelString, int fontSizeDifferentiation = 0)
    {
        labelText.text = labelString;
        labelParent.SetActive(true);
        
        // fontSizeDifferentiation is an offset from defaultFontSize. For example, -8 gives 40 - 8 =
        // 32, and 0 keeps the default.
        SetupBubble(content, bubbleSide, bubbleColor, textColor, buttonString, buttonEvent, fontSizeDifferentiation);
    }

    public void SetupBubble(string content, Constants.LeftRight bubbleSide, Color bubbleColor, Color textColor, string buttonString, UnityAction buttonEvent, int fontSizeDifferentiation = 0)
    {
        // The action of an earlier setup of this bubble is taken off, so a click runs only this one.
        button.onClick.RemoveListener(_buttonEvent);
        _buttonEvent = buttonEvent;
        button.onClick.AddListener(buttonEvent);
        buttonText.text = buttonString;
        button.gameObject.SetActive(true);
        
        SetupBubble(content, bubbleSide, bubbleColor, textColor, fontSizeDifferentiation);
    }

    public void SetupBubble(string content, Constants.LeftRight bubbleSide, Color bubbleColor, Color textColor, int fontSizeDifferentiation = 0)
    {
        // Hashing is done once and reused by every later setup.
        if (_bubbleShowAnimHash == 0)
        {
            _bubbleShowAnimHash = Animator.StringToHash(BubbleShowAnimString);
        }

        myContent.enabled = true;
        myBubbleImage.enabled = true;
        
        myContent.text = content;
        myContent.color = textColor;
        myContent.fontSize = defaultFontSize + fontSizeDifferentiation;
        myBubbleImage.color = bubbleColor;

        switch (bubbleSide)
        {
            case Constants.LeftRight.Right:
                // Right leaves the bubble unflipped, Left mirrors it horizontally, and any other
                // value throws before the animation plays.
                myFlip.horizontal = false;
                break;
            case Constants.LeftRight.Left:
                myFlip.horizontal = true;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(bubbleSide), bubbleSide, null);
        }

        // Layer -1 and normalized time 0 restart the show animation from its beginning even if it
        // is already playing.
        myAnimator.Play(_bubbleShowAnimHash, -1, 0f);
    }

    public void ClearBubble()
    {
        labelParent.SetActive(false);
        // The button's listener stays attached while hidden; the next setup with a button removes
        // and replaces it.
        button.gameObject.SetActive(false);
        myContent.enabled = false;
        myBubbleImage.enabled = false;
    }
}
