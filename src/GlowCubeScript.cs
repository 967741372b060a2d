/*
 * Drives a glow cube beneath the decks. Show slides it from startingY to endingY, fades it from
 * startingColor to endingColor after half the duration, and makes it pulse on each TempoTrack
 * event of the main player's Koreographer. Hide snaps it back to endingY, fades it toward
 * startingColor and unregisters it from events. One tween field tracks whichever color tween is
 * current and is cleared when that tween is killed.
 */
using DG.Tweening;
using SonicBloom.Koreo;
using UnityEngine;

public class GlowCubeScript : Singleton<GlowCubeScript>
{
    [SerializeField] private Transform myTransform;
    private Material _myMaterial;
    [SerializeField] private float startingY;
    [SerializeField] private float endingY;
    [SerializeField] private float duration;
    [SerializeField] private Color startingColor;
    [SerializeField] private Color endingColor;
    [SerializeField] private Color pulseToColor;
    private Tween _pulseTween;
    private Koreographer _koreographerToListen;

    private void Start()
    {
        // Renderer.material gives this renderer its own material instance, so color tweens affect
        // only this cube.
        _myMaterial = GetComponent<Renderer>().material;
        Hide();
    }

    private void OnDestroy()
    {
        // It unregisters from both music Koreographers on destroy, whichever one was used by Show.
        MusicController.Instance.LeftKoreographer.UnregisterForAllEvents(this);
        MusicController.Instance.RightKoreographer.UnregisterForAllEvents(this);
    }

    public void Show()
    {
        // When the glow setting is off, Show does nothing, so the cube neither moves nor registers
        // for pulses.
        if (!GraphicSettingsHandler.Instance.GlowBeneathDecksEnabled)
        {
            return;
        }
        
        myTransform.localPosition = new Vector3(0, startingY, 0.05f);

        myTransform.DOLocalMoveY(endingY, duration);

        // The fade started by Hide is stopped, so only the show fade sets the color.
        if (_pulseTween != null) _pulseTween.Kill();
        _myMaterial.color = startingColor;
        // The fade starts after half the duration. With a duration of 1 s, it runs from 0.5 s to
        // 1.5 s.
        _pulseTween = _myMaterial.DOColor(endingColor, duration).SetDelay(duration / 2f).OnKill(() => _pulseTween = null);

        // Register event
        _koreographerToListen = GameController.Instance.GetMainPlayerKoreographer();
        _koreographerToListen.RegisterForEvents("TempoTrack", Pulse);
    }

    public void Hide()
    {
        myTransform.localPosition = new Vector3(0, endingY, 0.05f);

        // Complete jumps a running tween to its final color, so the hide fade starts from that
        // color.
        if (_pulseTween != null && _pulseTween.IsPlaying())
        {
            _pulseTween.Complete();
        }

        _pulseTween = _myMaterial.DOColor(startingColor, duration).OnKill(() => _pulseTween = null);

        if (_koreographerToListen != null)
        {
            _koreographerToListen.UnregisterForAllEvents(this);
        }
    }

    private void Pulse(KoreographyEvent koreographyEvent)
    {
        // A pulse is skipped while any color tween is playing, including the show and hide fades.
        if (_pulseTween != null && _pulseTween.IsPlaying())
        {
            return;
        }

        // Two yoyo loops go to pulseToColor and back, 0.44 s in total.
        _pulseTween = _myMaterial.DOColor(pulseToColor, 0.22f).SetLoops(2, LoopType.Yoyo).OnKill(() => _pulseTween = null);
    }
}
