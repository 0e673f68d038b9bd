using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Interface.Game.Pet
{
    public class PanelPet : MonoBehaviour
    {
        private const float TemplateHight = 60f;
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;
        public PanelPetTame panelPetTame;

        private bool isInit;
        private List<PanelPetTemplate> childObject = new List<PanelPetTemplate>();
        private int selectSlot;


        private void OnEnable()
        {
            UpdateAll();
        }

        public void UpdateAll()
        {
            SetChild();
            UpdateChild();
            LoadImage();
        }

        private void OnDisable()
        {
            HideImage();
        }

        private void SetChild()
        {
            if (isInit)
            {
                return;
            }

            isInit = true;

            List<NPCTemplate> storeProducts = ParseObjects.instance.npcs.GetTame();
            storeProducts.Remove(storeProducts.FirstOrDefault((pet) => pet.name == "WhistleCrab"));

            int count = storeProducts.Count;

            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * count);

            for (int i = 0; i < count; i++)
            {
                PanelPetTemplate child = GetChild(i);

                child.Set(i, storeProducts[i]);
            }
        }

        public void UpdateChild()
        {
            int count = childObject.Count;

            for (int i = 0; i < count; i++)
            {
                PanelPetTemplate panelPetChild = GetChild(i);

                panelPetChild.UpdateData();
            }

            SelectSlot(selectSlot);
        }

        public void SelectSlotByName(string petName)
        {
            PanelPetTemplate child = childObject.Find((itm) => itm.npc.name == petName);

            if (child != null)
            {
                SelectSlot(child.id);
            }
        }

        public void SelectSlot(int id)
        {
            selectSlot = id;

            int count = childObject.Count;

            for (int i = 0; i < count; i++)
            {
                PanelPetTemplate PanelPetChild = GetChild(i);

                PanelPetChild.Select(PanelPetChild.id == id);
            }

            panelPetTame.Set(childObject[id].npc);
        }

        private void LoadImage()
        {
            int count = childObject.Count;

            for (int i = 0; i < count; i++)
            {
                PanelPetTemplate child = GetChild(i);

                child.LoadImage();
            }
        }

        private void HideImage()
        {
            int count = childObject.Count;

            for (int i = 0; i < count; i++)
            {
                PanelPetTemplate child = GetChild(i);

                child.HideImage();
            }
        }

        public Transform GetDinoTransform(string dinoName)
        {
            return childObject.Find((itm) => itm.npc.name == dinoName).transform;
        }

        private PanelPetTemplate GetChild(int i)
        {
            while (i >= childObject.Count)
            {
                GameObject gameObject = Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform newItem = gameObject.GetComponent<RectTransform>();
                gameObject.SetActive(true);
                gameObject.name = "Item_" + i;
                newItem.SetParent(panelContentRectTransform);
                gameObject.transform.localScale = Vector3.one;

                PanelPetTemplate child = gameObject.GetComponent<PanelPetTemplate>();

                childObject.Add(child);
            }

            return childObject[i];
        }
    }
}
