// Stand-in for UI Extensions' ScrollSnap (UnityEngine.UI.Extensions): holds the current page.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        [SerializeField] private int _currentPage;

        public void ChangePage(int page)
        {
            _currentPage = page;
        }

        public int CurrentPage()
        {
            return _currentPage;
        }
    }
}
