// Пространства имён, которые файлы сцен, панелей и инструментов подключают (using), но ничего из них не берут
namespace Survival.GooglePlay
{
}

namespace Survival.BuildModular
{
}

namespace Survival.Multiplayer
{
}

namespace SurvivalClient.Storage
{
}

namespace Survival.Interface.Common.UI
{
}
