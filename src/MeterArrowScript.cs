/*
 * Shows an Image as a direction arrow: increasing uses the increasing color at identity rotation,
 * decreasing uses the other color turned 180 degrees, and hiding disables the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeterArrowScript : MonoBehaviour
{
    private Image _myImage;
    private Transform _myTransform;

    [SerializeField]
    private Color _increasingColor;
    [SerializeField]
    private Color _decreasingColor;

    private bool _decreasing;

    /// <summary>
    /// Public calls need the Image cached here first; the arrow starts hidden.
    /// </summary>
    private void Start()
    {
        _myImage = GetComponent<Image>();
        _myTransform = transform;
        HideArrow();
    }

    public void ShowIncreasingArrow()
    {
        if (!_myImage.enabled)
        {
            _myImage.enabled = true;
        }

        _myImage.color = _increasingColor;
        _myTransform.localRotation = Quaternion.identity;
        _decreasing = false;
    }

    public void ShowDecreasingArrow()
    {
        // Repeated decreasing calls return early, while the increasing path has no such guard and
        // reapplies its color and rotation every call.
        if (_decreasing)
        {
            return;
        }
        
        if (!_myImage.enabled)
        {
            _myImage.enabled = true;
        }

        _myImage.color = _decreasingColor;
        _myTransform.localRotation = Quaternion.Euler(0f, 0f, 180f);
        _decreasing = true;
    }

    public void HideArrow()
    {
        // Cleared even when already hidden, so the next decreasing call always applies.
        _decreasing = false;
        if (!_myImage.enabled)
        {
            return;
        }
        _myImage.enabled = false;
    }
}
