namespace Play
{
    internal static class Services
    {
        public static void Build()
        {
        }
    }
}
