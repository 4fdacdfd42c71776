// Stand-in for DOTween (DG.Tweening), written for this build: src only names the namespace in `using` lines,
// so it holds one marker type and nothing else.
namespace DG.Tweening
{
    internal static class DOTweenNamespaceMarker
    {
    }
}
