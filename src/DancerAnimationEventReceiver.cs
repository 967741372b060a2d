using UnityEngine;

/// <summary>
/// Register animation event within the dance animation.
/// </summary>
public class DancerAnimationEventReceiver : MonoBehaviour
{
    private Dancer _dancerScript;
    
    /// <summary>
    /// Call this method from an animation event when the angry animation has ended.
    /// </summary>
    public void AngryEnded()
    {
        // The Dancer is looked up lazily on the first event and cached, since this receiver lives
        // on the model that is created under the Dancer.
        if (_dancerScript == null)
        {
            _dancerScript = GetComponentInParent<Dancer>();
        }
        _dancerScript.AngryAnimationEnded();
    }
}
