using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildHome(MenuManager menus)
        {
        }
    }
}
