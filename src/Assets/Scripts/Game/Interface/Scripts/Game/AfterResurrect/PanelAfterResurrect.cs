using UnityEngine;

namespace Survival.Interface.Game.AfterResurrect
{
    // Сообщение после возрождения в сложном режиме: вещи остались в ящике на месте гибели, питомец потерян
    public class PanelAfterResurrect : MonoBehaviour
    {
        public void Show()
        {
            MApplication.fullMenu = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            MApplication.fullMenu = false;
            gameObject.SetActive(false);
        }
    }
}
