/*
 * Main menu shown over the island once the UI has loaded, if the player is still in the menu. Show
 * hides the in-game controls and enables Continue only when a save slot is selected. New Game
 * reloads the scene, while Continue resumes play in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    // Главное меню поверх острова: новая игра или продолжение сохранённой
    public class PanelMenu : MonoBehaviour
    {
        public Button btnContinue;

        public void Init()
        {
            Events.instance.AddListener<EventUILoaded>(UILoadedListener);
        }

        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
        }

        private void UILoadedListener(EventUILoaded arg)
        {
            if (MyPlayer.instance.inMenu)
            {
                Show();
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // A CurrentSlot below 0 means there is no save to continue.
            btnContinue.interactable = SaveController.CurrentSlot > -1;
            SceneController.instance.panelController.Hide();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        // Новая игра: регион загружается заново, затем начинается обучение
        public void BtnNewGameClick()
        {
            Hide();
            SceneLoading.instance.LoadSceneNewGame();
        }

        // Продолжить сохранённую игру: игрок уже стоит на сохранённом месте
        public void BtnContinueClick()
        {
            // Guards the same condition that sets the button state in Show.
            if (SaveController.CurrentSlot < 0)
            {
                return;
            }
            Hide();
            // Order: leave menu mode, bring back the in-game controls, then enable the tutorial
            // controller.
            MyPlayer.instance.inMenu = false;
            SceneController.instance.panelController.Show();
            SceneTutorial.instance.tutorialController.gameObject.SetActive(true);
        }
    }
}
