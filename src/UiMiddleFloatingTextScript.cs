using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two-part banner in the middle of the gig screen, shown for a while and then hidden.
/// </summary>
public class UiMiddleFloatingTextScript : MonoBehaviour
{
    [SerializeField] private Text _firstPartText;
    [SerializeField] private Text _secondPartText;
    [SerializeField] private float _defaultDuration = 2f;

    /// <summary>
    /// A duration of zero or less uses the default duration.
    /// </summary>
    public void ShowFloatingText(string firstPartString, string secondPartString, float duration = 0)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();

        _firstPartText.text = firstPartString;
        _secondPartText.text = secondPartString;

        StartCoroutine(HideAfter(duration > 0 ? duration : _defaultDuration));
    }

    public void HideFloatingText()
    {
        // Deactivating also stops a pending hide.
        gameObject.SetActive(false);
    }

    private IEnumerator HideAfter(float duration)
    {
        yield return new WaitForSeconds(duration);
        HideFloatingText();
    }
}
