// Replacement for UniRx.Toolkit: the game names this namespace in a using directive and takes nothing from
// it, so the namespace only has to exist.
namespace UniRx.Toolkit
{
    internal static class NamespaceMarker
    {
    }
}
