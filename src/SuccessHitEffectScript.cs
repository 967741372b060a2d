/*
 * A pooled hit effect that caches its transform and child ParticleSystem on Start. It plays the
 * particles on request, and when returned it resets its local position and hands itself back to
 * MixingModeController's pool.
 */
using UnityEngine;

public class SuccessHitEffectScript : MonoBehaviour
{
    private ParticleSystem _myParticle;
    private Transform _myTransform;

    // Use this for initialization
    void Start()
    {
        _myTransform = transform;
        _myParticle = GetComponentInChildren<ParticleSystem>();
    }

    public void PlayEffect()
    {
        _myParticle.Play();
    }

    public void ReturnToPool()
    {
        _myTransform.localPosition = Vector3.zero;
        MixingModeController.Instance.ReturnSuccessHitToPool(this);
    }
}
