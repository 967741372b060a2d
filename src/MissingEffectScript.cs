/*
 * Plays every serialized particle system together as one effect; ReturnToPool moves the object
 * back to its parent's origin using the transform cached in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissingEffectScript : MonoBehaviour
{
    private Transform _myTransform;
    
    [SerializeField]
    private List<ParticleSystem> particleSystems;
    
    private void Start()
    {
        _myTransform = transform;
    }
    
    public void PlayMissingEffect()
    {
        foreach (var particleSystem in particleSystems)
        {
            particleSystem.Play();
        }
    }

    public void ReturnToPool()
    {
        _myTransform.localPosition = Vector3.zero;
    }
}
