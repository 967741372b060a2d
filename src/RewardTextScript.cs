/*
 * Floating reward label. Initialize sets the text and starts a coroutine that fades the label out
 * while sliding it along a vector, then destroys the label's game object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RewardTextScript : MonoBehaviour
{
    [SerializeField] private Text _rewardText;
    [SerializeField] private CanvasGroup _canvasGroup;

    [SerializeField] private float _animDuration;
    [SerializeField] private Vector2 _animMovementVector;

    public void Initialize(string rewardString)
    {
        _canvasGroup.alpha = 0f;
        _rewardText.text = rewardString;

        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        var timer = 0f;

        var myTransform = transform;

        while (timer < _animDuration)
        {
            timer += Time.deltaTime;

            // Progress runs from 0 to 1. For example, 0.5 s into a 2 s duration gives p = 0.25,
            // alpha 0.75, and a position a quarter of the way along the vector.
            var p = timer / _animDuration;

            _canvasGroup.alpha = 1f - p;
            // Assigns the local position outright from zero, so any earlier offset is replaced.
            myTransform.localPosition = _animMovementVector * p;

            yield return null;
        }

        // The last step can push p past 1, so alpha is pinned to zero here.
        _canvasGroup.alpha = 0f;

        yield return null;

        Destroy(gameObject);
    }
}
