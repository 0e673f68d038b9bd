// Stand-in for frame8 namespaces that the game's files import without using anything from them.
namespace frame8.Logic.Misc.Visual.UI.MonoBehaviours
{
    internal static class NamespaceMarker
    {
    }
}

namespace frame8.Logic.Misc.Visual.UI.MyScrollView
{
    internal static class NamespaceMarker
    {
    }
}

namespace frame8.Logic.Misc.Other.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
