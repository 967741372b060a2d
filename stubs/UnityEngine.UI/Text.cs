// Stand-in for Unity UI's Text (UnityEngine.UI): holds its string and font size.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string _text = string.Empty;
        [SerializeField] private int _fontSize = 14;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
    }
}
