// Stand-in for UI Extensions' ScrollRectTweener (UnityEngine.UI.Extensions): sets the ScrollRect beside it to the target at once.
namespace UnityEngine.UI.Extensions
{
    public class ScrollRectTweener : MonoBehaviour
    {
        public void ScrollHorizontal(float normalizedX, float duration)
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            scrollRect.normalizedPosition = new Vector2(normalizedX, scrollRect.normalizedPosition.y);
        }
    }
}
