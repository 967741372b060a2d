/*
 * Forwards Unity's particle-stopped message, sent when the system's Stop Action is Callback, to an
 * inspector-set event.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleSystemCallback : MonoBehaviour
{
    #region Variables
    [SerializeField] private UnityEvent _particleCallbackMethod;
    #endregion


    #region Custom Methods
    public void OnParticleSystemStopped()
    {
        _particleCallbackMethod.Invoke();
    }
    #endregion

}
