// Stand-in for UniRx, written for this build: src only names the namespace in `using` lines,
// so it holds one marker type and nothing else.
namespace UniRx
{
    internal static class UniRxNamespaceMarker
    {
    }
}
