namespace Play
{
    internal static class World
    {
        public static void Build()
        {
        }
    }
}
