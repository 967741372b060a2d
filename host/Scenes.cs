// The scenes that are not in the repository: a builder per build index makes each scene's root objects.
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterBuilder(0, BuildHub);
        }

        private static void BuildHub()
        {
        }
    }
}
