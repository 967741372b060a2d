// Stand-in for Unity UI's Image (UnityEngine.UI): holds its sprite, draw type and fill amount.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite _sprite;
        [SerializeField] private Type _type;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Type type
        {
            get { return _type; }
            set { _type = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            // Stored as given, where Unity clamps fillAmount to the range 0 to 1.
            set { _fillAmount = value; }
        }
    }
}
