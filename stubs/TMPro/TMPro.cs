// Stand-in for TextMesh Pro: the game's files import TMPro and use none of its types, so only the
// namespace exists.
namespace TMPro
{
    internal static class NamespaceMarker
    {
    }
}
