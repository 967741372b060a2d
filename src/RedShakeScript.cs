/*
 * Flashes a text towards a colour and jitters an image sideways, either for AnimDuration seconds
 * or until StopRedShake is called. Both coroutines share _animating, which stops a second start
 * and ends the loops when it is cleared; the colour and x position are then restored. Nothing
 * animates unless both the text and the image are set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RedShakeScript : MonoBehaviour
{
    public Color LerpToColor = Color.red;
    public float AnimDuration = 2;

    public RectTransform ImageToUseTransform;
    public Text TextToUse;

    private bool _animating;
    private Color _startingColor;
    private float _imageStartingX;

    /// <summary>
    /// The resting colour is captured once per enable, while the x is captured again at each
    /// animation start.
    /// </summary>
    private void OnEnable()
    {
        if (TextToUse != null)
        {
            _startingColor = TextToUse.color;
        }

        if (ImageToUseTransform != null)
        {
            _imageStartingX = ImageToUseTransform.anchoredPosition.x;
        }
    }

    private void OnDisable()
    {
        // Both components must be set here, since the reset writes to both.
        if (TextToUse != null && ImageToUseTransform != null)
        {
            ResetAnimComponents();
        }
    }

    public void RedShake()
    {
        if (_animating)
            return;

        StartCoroutine(RedShakeIEnumerator());
    }

    private IEnumerator RedShakeIEnumerator()
    {
        _animating = true;

        if (TextToUse != null && ImageToUseTransform != null)
        {
            _imageStartingX = ImageToUseTransform.anchoredPosition.x;

            float timer = 0;

            // StopRedShake also cuts this timed loop short, because it clears the flag checked
            // here.
            while (timer < AnimDuration && _animating)
            {
                timer += Time.deltaTime;
                TextAnim(_startingColor, timer);
                ImageAnim(_imageStartingX, timer);

                yield return null;
            }

            ResetAnimComponents();
        }

        _animating = false;
    }

    public void RedShakeUntilStopped()
    {
        if (_animating)
            return;

        StartCoroutine(RedShakeUntilStoppedEnumerator());
    }

    public void StopRedShake()
    {
        _animating = false;
    }

    private IEnumerator RedShakeUntilStoppedEnumerator()
    {
        _animating = true;

        if (TextToUse != null && ImageToUseTransform != null)
        {
            _imageStartingX = ImageToUseTransform.anchoredPosition.x;

            float timer = 0;

            while (_animating)
            {
                timer += Time.deltaTime;
                TextAnim(_startingColor, timer);
                ImageAnim(_imageStartingX, timer);

                yield return null;
            }

            ResetAnimComponents();
        }

        _animating = false;

        yield return null;
    }

    private void TextAnim(Color startingColor, float timer)
    {
        // PingPong over timer*5 swings the colour from its start to LerpToColor and back every 0.4
        // s.
        TextToUse.color = Color.Lerp(startingColor, LerpToColor, Mathf.PingPong(timer * 5, 1));
    }

    private void ImageAnim(float startingPos, float timer)
    {
        // The image moves between 5 units left and 5 units right of its start, with one full sweep
        // every 0.2 s.
        ImageToUseTransform.anchoredPosition = new Vector2(startingPos - 5 + Mathf.PingPong(timer * 100, 10), ImageToUseTransform.anchoredPosition.y);
    }

    /// <summary>
    /// Restores the colour taken in OnEnable and the x taken there or when the last animation
    /// started.
    /// </summary>
    private void ResetAnimComponents()
    {
        _animating = false;

        TextToUse.color = _startingColor;
        ImageToUseTransform.anchoredPosition = new Vector2(_imageStartingX, ImageToUseTransform.anchoredPosition.y);
    }
}
