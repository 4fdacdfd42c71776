// The game's scene, prefabs and assets, built in code as Unity would load them. Art is a blank placeholder.
namespace Play
{
    internal static class Scene
    {
        public static void Build()
        {
            Assets.Build();
            World.Build();
            Ui.Build();
            Ads.Build();
            Services.Build();
        }
    }
}
