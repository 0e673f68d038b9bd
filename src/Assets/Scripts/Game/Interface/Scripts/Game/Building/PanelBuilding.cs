using UnityEngine;

namespace Survival.Interface.Game.Building
{
    // Панель выбора постройки в режиме строительства: выбранная постройка из рюкзака ставится через BuildScript
    public class PanelBuilding : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void BtnBuildingClick(string itemName)
        {
            if (MyPlayer.instance.items.GetItemWithName(itemName) == null)
            {
                return;
            }
            SceneController.instance.buildScript.SetBuildType(itemName);
        }
    }
}
