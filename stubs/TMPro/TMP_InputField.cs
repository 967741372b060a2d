// Stand-in for TextMeshPro's TMP_InputField (TMPro): holds the typed text.
namespace TMPro
{
    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
