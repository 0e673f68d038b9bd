// Stand-in for Unity Standard Assets' ImageEffects: the game imports the namespace and names none of its
// types (no renderer here), so only the namespace exists.
namespace UnityStandardAssets.ImageEffects
{
    internal static class NamespaceMarker
    {
    }
}
