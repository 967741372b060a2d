/*
 * Shows a reward number that, after a delay, drifts to yEndPosition and fades out through DOTween.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DancerRewardTextScript : MonoBehaviour
{
    private Transform _myTransform;

    [SerializeField] private TMP_Text myText;
    [SerializeField] private float animDuration;
    [SerializeField] private float yEndPosition;
    [SerializeField] private float delayDuration;
    [SerializeField] private CanvasGroup myCanvasGroup;
    [SerializeField] private float blinkDuration;

    private void Start()
    {
        _myTransform = transform;
        // Hidden until Animate sets the text.
        myText.enabled = false;
    }

    public void Animate(int reward)
    {
        // The "+#" format adds a plus sign, so 25 becomes "+25", while 0 gives just "+" because #
        // drops a lone zero.
        myText.text = reward.ToString("+#");
        myText.enabled = true;
        
        _myTransform.DOLocalMoveY(yEndPosition, animDuration).SetDelay(delayDuration);
        // It shares its duration and delay with the move, so the fade ends as the text reaches its
        // end position.
        myCanvasGroup.DOFade(0f, animDuration).SetDelay(delayDuration);
    }
}
