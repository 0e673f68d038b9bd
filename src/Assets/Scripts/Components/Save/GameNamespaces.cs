// Пространства имён, которые файлы подключают (using), но ничего из них не берут:
// в C# пространство имён существует, только если в нём объявлен тип
namespace Survival.Character
{
    internal static class NamespaceMarker
    {
    }
}

namespace Survival.Island
{
    internal static class NamespaceMarker
    {
    }
}

namespace Survival.Core.Behaviors.Player
{
    internal static class NamespaceMarker
    {
    }
}

namespace Survival.Interface.Game.Logic
{
    internal static class NamespaceMarker
    {
    }
}
