// Stand-in for Unity UI's LayoutElement (UnityEngine.UI): holds its minimum and preferred widths.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        [SerializeField] private float _minWidth = -1f;
        [SerializeField] private float _preferredWidth = -1f;

        public float minWidth
        {
            get { return _minWidth; }
            set { _minWidth = value; }
        }

        public float preferredWidth
        {
            get { return _preferredWidth; }
            set { _preferredWidth = value; }
        }
    }
}
