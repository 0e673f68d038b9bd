// Пространства имён, которые файлы подключают (using), но ничего из них не берут: им достаточно существовать
namespace Survival.Character
{
}

namespace Survival.Island
{
}

namespace Survival.Core.Behaviors.Player
{
}

namespace Survival.Interface.Game.Logic
{
}
