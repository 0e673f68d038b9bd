/*
 * Shows a pet's details. Show fills the name and localized facts whose keys are built from the NPC
 * name, such as "#" + name + "Length", then sizes the content to the description text. Hide
 * reactivates the PanelPetTame window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetInfo : MonoBehaviour
    {
        public PanelPetTame panel;
        public RectTransform rectContent;
        public RectTransform rectContentDown;
        public Text textName;
        public Text textTimeExistence;
        public Text textLenght;
        public Text textHeight;
        public Text textWeight;
        public Text textInfo;
        private bool isUpdate;

        public void Show(NPCTemplate npc)
        {
            gameObject.SetActive(true);
            textName.text = npc.GetNameLocalization();
            textTimeExistence.text = DinoBase.GetText("#" + npc.name + "TimeExistence");
            textLenght.text = DinoBase.GetText("#" + npc.name + "Length");
            textHeight.text = DinoBase.GetText("#" + npc.name + "Height");
            textWeight.text = DinoBase.GetText("#" + npc.name + "Weight");
            textInfo.text = DinoBase.GetText("#" + npc.name + "Info");
            // Clearing isUpdate makes Update run UpdateSize once more on the next frame, so the
            // sizes are recomputed after the new text is in place.
            isUpdate = false;
            UpdateSize();
        }

        public void Hide()
        {
            panel.panelPetWindow.SetActive(true);
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (isUpdate)
            {
                return;
            }

            isUpdate = true;
            UpdateSize();
        }

        /// <summary>
        /// The lower block takes the description's preferred height and moves down by half of it,
        /// and the outer content adds one font size of spacing. Example: preferred height 300 and
        /// font size 24 give a lower block at y -150 and a content height of 324.
        /// </summary>
        private void UpdateSize()
        {
            float height = textInfo.preferredHeight;
            float width = rectContentDown.sizeDelta.x;

            rectContentDown.sizeDelta = new Vector2(width, height);
            rectContentDown.anchoredPosition = new Vector2(rectContentDown.anchoredPosition.x,
                -(rectContentDown.sizeDelta.y / 2));
            rectContent.sizeDelta = new Vector2(width, rectContentDown.sizeDelta.y + textInfo.fontSize);
            rectContent.anchoredPosition = new Vector2(rectContent.anchoredPosition.x, 0);
        }
    }
}
