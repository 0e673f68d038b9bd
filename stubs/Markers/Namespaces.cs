// Stand-in for the namespaces of outside libraries (RockVR video capture, I2 Localization, DTT utils,
// SimpleSQL, Simple Inventory, Simple Fires System, an IAP helper's Purchasing)
// that the game's files import without using anything from them: only the namespaces exist.
namespace RockVR.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace I2.Loc
{
    internal static class NamespaceMarker
    {
    }
}

namespace DTT.Utils.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace SimpleSQL
{
    internal static class NamespaceMarker
    {
    }
}

namespace SimpleInventory.Models
{
    internal static class NamespaceMarker
    {
    }
}

namespace SimpleFiresSystem
{
    internal static class NamespaceMarker
    {
    }
}

namespace Purchasing
{
    internal static class NamespaceMarker
    {
    }
}
