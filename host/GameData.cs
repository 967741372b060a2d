namespace Host
{
    internal static class GameData
    {
        public static void Apply(UnityEngine.Component c)
        {
        }
    }
}
