namespace Play
{
    internal static class Ads
    {
        public static void Build()
        {
        }
    }
}
