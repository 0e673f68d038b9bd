/*
 * Lists tameable pets as rows cloned from a template under a content rect, and mirrors the
 * selected row into PanelPetTame. The rows are built once, on first enable, from the NPC catalogue
 * with the WhistleCrab entry removed. Every enable then refreshes each row's data, reselects the
 * remembered slot and loads row images, which are hidden again on disable. GetChild creates rows
 * lazily, and a row's index is also its id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Interface.Game.Pet
{
    public class PanelPet : MonoBehaviour
    {
        /// <summary>
        /// Height of one row; the content rect is sized to this times the row count, so 12 pets
        /// give 720.
        /// </summary>
        private const float TemplateHight = 60f;
        public RectTransform panelContentRectTransform;
        public RectTransform panelTemplateRectTransform;
        public PanelPetTame panelPetTame;

        private bool isInit;
        private List<PanelPetTemplate> childObject = new List<PanelPetTemplate>();
        /// <summary>
        /// Defaults to 0, so the first row is selected when the panel first opens.
        /// </summary>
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

            List<NPCTemplate> tameablePets = ParseObjects.instance.npcs.GetTame();
            // Only the first entry with that name is removed; if none matches, Remove receives
            // null and the list stays unchanged.
            tameablePets.Remove(tameablePets.FirstOrDefault((pet) => pet.name == "WhistleCrab"));

            int count = tameablePets.Count;

            panelContentRectTransform.sizeDelta = new Vector2(panelContentRectTransform.sizeDelta.x, TemplateHight * count);

            for (int i = 0; i < count; i++)
            {
                PanelPetTemplate child = GetChild(i);

                child.Set(i, tameablePets[i]);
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

            // Reapplying the selection after the refresh keeps the tame panel in step with the
            // updated data.
            SelectSlot(selectSlot);
        }

        public void SelectSlotByName(string petName)
        {
            // Does nothing when no row has that pet name.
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

            // id is used directly as a list index, so it must refer to an existing row.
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
            // The name must match a row, because the found row is dereferenced without a check.
            return childObject.Find((itm) => itm.npc.name == dinoName).transform;
        }

        private PanelPetTemplate GetChild(int i)
        {
            // Clones the template until index i exists, so any gaps before it are filled too. Each
            // new row is activated, named by index, parented to the content and reset to unit
            // scale.
            while (i >= childObject.Count)
            {
                GameObject itemObject = Instantiate(panelTemplateRectTransform.gameObject);
                RectTransform newItem = itemObject.GetComponent<RectTransform>();
                itemObject.SetActive(true);
                itemObject.name = "Item_" + i;
                newItem.SetParent(panelContentRectTransform);
                itemObject.transform.localScale = Vector3.one;

                PanelPetTemplate child = itemObject.GetComponent<PanelPetTemplate>();

                childObject.Add(child);
            }

            return childObject[i];
        }
    }
}
