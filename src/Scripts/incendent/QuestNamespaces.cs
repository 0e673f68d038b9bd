// Пространства имён, которые импортируют IncendentChecker и MenuQuestContainer, ничего из них не беря
namespace Parse
{
}

namespace Survival.Utils
{
}

namespace Survival.UnityPT
{
}
