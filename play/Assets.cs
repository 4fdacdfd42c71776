namespace Play
{
    internal static class Assets
    {
        public static void Build()
        {
        }
    }
}
