// Stand-in for TextMeshPro's TMP_Text (TMPro): holds its string; colour comes from the UI Graphic stand-in.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField] private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
