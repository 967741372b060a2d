// Stand-in for Lean Touch's LeanSelectableBehaviour (Lean.Touch): base class only; the host calls OnSelect for a tap.
namespace Lean.Touch
{
    public abstract class LeanSelectableBehaviour : UnityEngine.MonoBehaviour
    {
        protected virtual void OnSelect(LeanFinger finger)
        {
        }
    }
}
