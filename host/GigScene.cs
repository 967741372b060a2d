using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        // Build indices 1-3 (Constants.Scenes LocalPub, WhereHaus, Free): one builder serves all three.
        private static void BuildGig()
        {
        }
    }
}
