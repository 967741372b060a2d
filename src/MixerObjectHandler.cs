/*
 * Makes a mixer object selectable through Lean Touch. Selecting it tells GameController, and in
 * mixing mode a short squash plays on myTransform. Other code can flash it through the
 * ObjectFlasherScript cached in Start, or turn its collider on and off.
 */
using DG.Tweening;
using Lean.Touch;
using UnityEngine;

public class MixerObjectHandler : LeanSelectableBehaviour
{
    private ObjectFlasherScript _myObjectFlasherScript;

    [SerializeField] private Transform myTransform;

    private void Start()
    {
        _myObjectFlasherScript = GetComponent<ObjectFlasherScript>();
    }

    protected override void OnSelect(LeanFinger finger)
    {
        OnTouchDown();
    }

    void OnTouchDown()
    {
        Singleton<GameController>.Instance.MixerObjectClicked();
        if (Singleton<GameController>.Instance.MixingMode == true)
            PlayClickOnMixer();
    }

    public void FlashMixer(float waitSeconds, float durationSeconds)
    {
        // Only this flash method checks that an ObjectFlasherScript was found.
        // FlashMixerUntilStopped and StopFlashingMixer assume it exists.
        if (_myObjectFlasherScript != null)
        {
            _myObjectFlasherScript.FlashObject(waitSeconds, durationSeconds);
        }
    }

    public void FlashMixerUntilStopped()
    {
        _myObjectFlasherScript.FlashUntilStopped(Constants.FlashingColorRed);
    }

    public void StopFlashingMixer()
    {
        _myObjectFlasherScript.StopFlashing();
    }

    public void DisableClick()
    {
        GetComponent<Collider>().enabled = false;
    }

    public void EnableClick()
    {
        GetComponent<Collider>().enabled = true;
    }

    private void PlayClickOnMixer()
    {
        // Scales to 0.9 over 0.085s and back: two Yoyo loops, about 0.17s in all. DOTween runs
        // OnKill also on its automatic kill when the tween completes, so the scale is reset to one
        // either way.
        myTransform.DOScale(0.9f, 0.085f).SetLoops(2, LoopType.Yoyo).OnKill(() =>
        {
            myTransform.localScale = Vector3.one;
        });
    }
}
