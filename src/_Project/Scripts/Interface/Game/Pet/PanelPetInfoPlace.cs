/*
 * Shows a panel with a pet's localized name; Hide reopens the PanelPetTame window and deactivates
 * this panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetInfoPlace : MonoBehaviour
    {
        public PanelPetTame panel;
        public Text textName;

        public void Show(NPCTemplate npc)
        {
            gameObject.SetActive(true);
            textName.text = npc.GetNameLocalization();
        }

        public void Hide()
        {
            panel.panelPetWindow.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
