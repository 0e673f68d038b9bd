using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game
{
    // Заголовок меню у места крафта (костёр, дубильня...): заменяет вкладки меню, пока место открыто
    public class CraftPlaceHeader : MonoBehaviour
    {
        public Text textName;

        public void Show(string type)
        {
            textName.text = Localization.GetText("#" + type);
            SceneOption.instance.panelOption.TogglesMenu.SetActive(false);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
