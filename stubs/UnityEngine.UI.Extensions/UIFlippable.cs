// Stand-in for UI Extensions' UIFlippable (UnityEngine.UI.Extensions): holds whether it is mirrored horizontally.
namespace UnityEngine.UI.Extensions
{
    public class UIFlippable : MonoBehaviour
    {
        [SerializeField] private bool _horizontal;

        public bool horizontal
        {
            get { return _horizontal; }
            set { _horizontal = value; }
        }
    }
}
