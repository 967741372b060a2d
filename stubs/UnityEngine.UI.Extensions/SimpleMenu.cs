// Stand-in for UI Extensions' menu system: SimpleMenu<T> opens and closes with no arguments.

namespace UnityEngine.UI.Extensions
{
    public abstract class SimpleMenu<T> : Menu<T> where T : SimpleMenu<T>
    {
        public static void Show()
        {
            Open();
        }

        public static void Hide()
        {
            Close();
        }
    }
}
