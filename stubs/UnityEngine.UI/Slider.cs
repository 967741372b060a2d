// Stand-in for Unity UI's Slider (UnityEngine.UI): holds its value and maximum.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [SerializeField] private float _value;
        [SerializeField] private float _maxValue = 1f;

        public float value
        {
            get { return _value; }
            set { _value = value; }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }
    }
}
