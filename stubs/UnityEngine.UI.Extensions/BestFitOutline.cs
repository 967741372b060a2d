// Stand-in for UI Extensions' BestFitOutline (UnityEngine.UI.Extensions): holds its effect colour.
namespace UnityEngine.UI.Extensions
{
    public class BestFitOutline : MonoBehaviour
    {
        [SerializeField] private Color _effectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return _effectColor; }
            set { _effectColor = value; }
        }
    }
}
