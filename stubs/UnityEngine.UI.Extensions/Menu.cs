// Stand-in for UI Extensions' menu system (UnityEngine.UI.Extensions): what every menu on the MenuManager's stack shares.
namespace UnityEngine.UI.Extensions
{
    public abstract class Menu : MonoBehaviour
    {
        // A popup's prefab sets this false to keep the menus below it shown.
        public bool DisableMenusUnderneath = true;

        public abstract void OnBackPressed();
    }
}
