// Stand-in for Unity UI's Button (UnityEngine.UI): onClick listeners, interactable flag and its image.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private UnityEvent _onClick = new UnityEvent();

        public UnityEvent onClick
        {
            get { return _onClick; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }
}
