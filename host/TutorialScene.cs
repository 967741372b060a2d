namespace Host
{
    public static partial class Scenes
    {
        // Build index 5: the tutorial.
        private static void BuildTutorial()
        {
        }
    }
}
