// Stand-in for Unity UI's ScrollRect (UnityEngine.UI): its content transform and a held scroll position.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private Vector2 _normalizedPosition;

        public RectTransform content
        {
            get { return _content; }
            set { _content = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { _normalizedPosition = value; }
        }
    }
}
