// Stand-in for UI Extensions' menu system: Menu<T> knows its open instance and opens and closes through the MenuManager.

namespace UnityEngine.UI.Extensions
{
    public abstract class Menu<T> : Menu where T : Menu<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }

        protected static void Open()
        {
            Instance = MenuManager.Instance.OpenMenu<T>();
        }

        protected static void Close()
        {
            MenuManager.Instance.CloseMenu(Instance);
        }

        public override void OnBackPressed()
        {
            Close();
        }
    }
}
