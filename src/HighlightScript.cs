using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's highlight box and pointing hand.
/// </summary>
public class HighlightScript : Singleton<HighlightScript>
{
    [SerializeField] private RectTransform _highlightBox;
    [SerializeField] private RawImage _hand;

    public void ShowHighlight(Vector2 position, Vector2 size)
    {
        _highlightBox.gameObject.SetActive(true);
        _highlightBox.localPosition = position;
        _highlightBox.sizeDelta = size;
    }

    public void HideHighlight()
    {
        _highlightBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Points the hand at a position, turned by angle degrees, tapping or only pointing.
    /// </summary>
    public RawImage ShowHand(Vector2 position, float angle = 0, bool withClickAnimation = true)
    {
        _hand.gameObject.SetActive(true);
        _hand.rectTransform.localPosition = position;
        _hand.rectTransform.localRotation = Quaternion.Euler(0f, 0f, angle);
        if (withClickAnimation)
            Singleton<TutorialController>.Instance.PlayHandClick();
        else
            Singleton<TutorialController>.Instance.PointWithHand();

        return _hand;
    }

    public void HideHand()
    {
        _hand.gameObject.SetActive(false);
    }
}
