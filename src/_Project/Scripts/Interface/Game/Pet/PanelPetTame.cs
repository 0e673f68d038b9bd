/*
 * Unity UI panel for the pet picked in the list. Set reads the player's pet collection and
 * inventory to fill the texts and to show or enable the tame, call and recall buttons and the
 * resurrection timer. Click handlers check the same state again, change it through MyPlayer and
 * petCollection, then refresh through UpdateList.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Pet
{
    // Выбранный в списке питомец: описание, приручение за яйца, позвать или отозвать, сведения, место обитания, таймер воскрешения
    public class PanelPetTame : MonoBehaviour
    {
        public GameObject panelPetWindow;
        public PanelPetInfo panelPetInfo;
        public PanelPetInfoPlace panelPetInfoPlace;
        public PanelPetResTimerPanel panelResTimer;
        public Text textName;
        public Text textHp;
        public Text textAttack;
        public Text textEggs;
        public Image imagePet;
        public Button TameButton;
        public Button CallButton;
        public Button RecallButton;
        public Button InfoButton;
        public Transform _tameArrowPosition;
        /// <summary>
        /// Pet shown by the last Set; null until then, which the tame and call handlers check.
        /// </summary>
        private NPCTemplate npc;

        public static int GetEggsCount(NPCTemplate npc)
        {
            // Eggs are inventory items named after the pet plus "Egg", e.g. a template named
            // Raptor counts items named RaptorEgg.
            return MyPlayer.instance.items.GetItemsCountWithName(npc.name + "Egg");
        }

        public void Set(NPCTemplate npc)
        {
            this.npc = npc;
            panelPetWindow.SetActive(true);
            panelPetInfo.gameObject.SetActive(false);
            panelPetInfoPlace.gameObject.SetActive(false);

            PlayerPetCollection pets = MyPlayer.instance.petCollection;
            bool tame = pets.isTame(npc.name);
            bool die = pets.isDie(npc.name);
            // Pet id 0 means no pet is out, so a template with npc_id 0 is never shown as called.
            bool called = MyPlayer.instance.pet.id != 0 && MyPlayer.instance.pet.id == npc.npc_id;
            int eggs = GetEggsCount(npc);

            textName.text = npc.GetNameLocalization();
            imagePet.sprite = npc.GetIcon();
            // Tamed pets show their stored HP, others full max HP; both are rounded up, e.g. 37.2
            // of 100 shows 38/100.
            textHp.text = Mathf.CeilToInt(tame ? pets.GetHP(npc.name) : npc.stats.max_hp) + "/" + Mathf.CeilToInt(npc.stats.max_hp);
            textAttack.text = npc.stats.attack.ToString();
            textEggs.text = eggs + "/" + npc.tame.count;
            textEggs.gameObject.SetActive(!tame);

            TameButton.gameObject.SetActive(!tame);
            // Tame stays visible but disabled until enough eggs are collected, e.g. 2 of 3 eggs.
            TameButton.interactable = eggs >= npc.tame.count;
            CallButton.gameObject.SetActive(tame && !called);
            // Call shows only for a tamed pet that is not already out, and is disabled while that
            // pet is dead.
            CallButton.interactable = !die;
            RecallButton.gameObject.SetActive(called);

            if (tame && die)
            {
                panelResTimer.Show(npc);
            }
            else
            {
                panelResTimer.Hide();
            }
        }

        public Transform GetButtonTameTransform()
        {
            return TameButton.transform;
        }

        public Transform GetButtonCallTransform()
        {
            return CallButton.transform;
        }

        // приручение: нужное число яиц этого питомца
        public void TameClick()
        {
            // Button states come from the last Set, so the handler checks again; pressing Tame on
            // a tamed pet does nothing.
            if (npc == null || MyPlayer.instance.petCollection.isTame(npc.name))
            {
                return;
            }
            if (GetEggsCount(npc) < npc.tame.count)
            {
                WorldEvents.SystemMsg(Localization.GetText("#NotEnoughEggs"));
                return;
            }
            // Eggs are taken before the pet is added; a player with 5 eggs and a cost of 3 keeps
            // 2.
            MyPlayer.instance.DeleteItem(npc.name + "Egg", npc.tame.count);
            MyPlayer.instance.petCollection.BuyPet(npc);
            // приручённый питомец сразу идёт за игроком; в обучении дальше - закрыть меню
            MyPlayer.instance.petCollection.CallPet(npc.name, NPCColorEnum.NORMAL);
            if (TutorialController.instance.IsActive && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Tame)
            {
                TutorialController.instance.SetStep(TutorialController.TutorialSteps.Close);
            }
            UpdateList();
        }

        public void CallClick()
        {
            if (npc == null || !MyPlayer.instance.petCollection.isTame(npc.name) || MyPlayer.instance.petCollection.isDie(npc.name))
            {
                return;
            }
            MyPlayer.instance.petCollection.CallPet(npc.name, NPCColorEnum.NORMAL);
            UpdateList();
        }

        public void RecallClick()
        {
            if (MyPlayer.instance.pet.id == 0)
            {
                return;
            }
            // A ridden pet is dismounted before it is removed.
            if (MyPlayer.instance.pet.isRiding)
            {
                UserControlPerson.instance.SetUnRide(SceneIsland.instance.tameManager.Pet);
            }
            MyPlayer.instance.pet.PetRemove();
            UpdateList();
        }

        public void InfoClick()
        {
            // The main window is hidden while the info or place sub-panel is shown.
            panelPetWindow.SetActive(false);
            panelPetInfo.Show(npc);
        }

        public void PlaceClick()
        {
            panelPetWindow.SetActive(false);
            panelPetInfoPlace.Show(npc);
        }

        private void UpdateList()
        {
            // Inside the pet screen the whole list refreshes through PanelPet.UpdateChild; without
            // a parent PanelPet, the panel refills itself from the same npc.
            PanelPet panelPet = GetComponentInParent<PanelPet>();
            if (panelPet != null)
            {
                panelPet.UpdateChild();
            }
            else if (npc != null)
            {
                Set(npc);
            }
        }
    }
}
