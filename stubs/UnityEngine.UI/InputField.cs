// Stand-in for Unity UI's InputField (UnityEngine.UI): holds the typed text.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        [SerializeField] private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
