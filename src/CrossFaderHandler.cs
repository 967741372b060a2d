using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the on-screen crossfader knob to the side the music is faded to.
/// </summary>
public class CrossFaderHandler : Singleton<CrossFaderHandler>
{
    [SerializeField] private Transform _knob;
    [SerializeField] private float _sideDistance = 1f;
    [SerializeField] private float _fadeDuration = 0.3f;

    public void FadeToLeft()
    {
        MoveKnob(-_sideDistance);
    }

    public void FadeToMiddle()
    {
        MoveKnob(0f);
    }

    public void FadeToRight()
    {
        MoveKnob(_sideDistance);
    }

    private void MoveKnob(float x)
    {
        var localPosition = _knob.localPosition;

        _knob.DOKill();
        _knob.DOLocalMove(new Vector3(x, localPosition.y, localPosition.z), _fadeDuration);
    }
}
