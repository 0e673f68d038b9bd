/*
 * One row in the pet list. Set stores the slot id and template, then UpdateData reads tame, death
 * and egg count from the player's state; Click passes the id to the parent PanelPet for selection.
 * Icons are set and cleared by separate calls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    // Строка списка питомцев: имя, значок, приручён/погиб, собрано яиц, выбор
    public class PanelPetTemplate : MonoBehaviour
    {
        public Text textName;
        public Text textEggs;
        public Image imageIcon;
        public GameObject selectObject;
        public GameObject tameObject;
        public GameObject dieObject;
        [HideInInspector]
        public int id;
        [HideInInspector]
        public NPCTemplate npc;

        public void Set(int id, NPCTemplate npc)
        {
            this.id = id;
            this.npc = npc;
            textName.text = npc.GetNameLocalization();
            UpdateData();
        }

        /// <summary>
        /// Reads live state on each call, so the row shows current values only after it is called
        /// again following taming, death or egg changes.
        /// </summary>
        public void UpdateData()
        {
            bool tame = MyPlayer.instance.petCollection.isTame(npc.name);
            tameObject.SetActive(tame);
            dieObject.SetActive(MyPlayer.instance.petCollection.isDie(npc.name));
            textEggs.gameObject.SetActive(!tame);
            textEggs.text = PanelPetTame.GetEggsCount(npc) + "/" + npc.tame.count;
        }

        public void Select(bool value)
        {
            selectObject.SetActive(value);
        }

        // значки грузятся, пока экран открыт
        public void LoadImage()
        {
            imageIcon.sprite = npc.GetIcon();
        }

        /// <summary>
        /// Clearing the sprite drops the row's reference to the icon.
        /// </summary>
        public void HideImage()
        {
            imageIcon.sprite = null;
        }

        public void Click()
        {
            // A row not under a PanelPet ignores clicks.
            PanelPet panelPet = GetComponentInParent<PanelPet>();
            if (panelPet != null)
            {
                panelPet.SelectSlot(id);
            }
        }
    }
}
