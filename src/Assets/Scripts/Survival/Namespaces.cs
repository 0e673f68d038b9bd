// Пространства имён, которые файлы магазина, офферов и рулетки подключают, но ничего из них не берут
// (остались от других версий игры): им достаточно существовать.
namespace Survival.Operativ
{
}

namespace Survival.Interface.Data
{
}

namespace Survival.Interface.Game.Shop.Manager
{
}

namespace Survival.Interface.Game.Utils
{
}

namespace Survival.Interface.Game.XmlParser
{
}

namespace Survival.Interface.Game.Item
{
}
