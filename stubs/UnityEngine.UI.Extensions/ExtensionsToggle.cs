// Stand-in for UI Extensions' ExtensionsToggle (which lives in UnityEngine.UI): holds whether it is on.
namespace UnityEngine.UI
{
    public class ExtensionsToggle : MonoBehaviour
    {
        [SerializeField] private bool _isOn;

        public bool IsOn
        {
            get { return _isOn; }
            set { _isOn = value; }
        }
    }
}
