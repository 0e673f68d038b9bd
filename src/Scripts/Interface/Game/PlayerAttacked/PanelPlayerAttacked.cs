/*
 * Flashes a hit indicator for player or pet attacks, keeping a separate pool of image copies for
 * each kind. Each event takes an inactive copy from the pool, or clones the template if all copies
 * are busy. It then places the copy at a random offset and starts its fade. The copy deactivates
 * itself when the fade ends, which returns it to the pool. ShowPanel is only ever given pooled
 * copies, not the templates themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game.PlayerAttacked
{
    public class PanelPlayerAttacked : MonoBehaviour
    {
        public PanelPlayerAttackedImage playerTemplate;
        public PanelPlayerAttackedImage petTemplate;

        /// <summary>
        /// The pools grow on demand and are never trimmed here.
        /// </summary>
        private List<PanelPlayerAttackedImage> listPlayerTemplate = new List<PanelPlayerAttackedImage>();
        private List<PanelPlayerAttackedImage> listPetTemplate = new List<PanelPlayerAttackedImage>();


        private void Start()
        {
            Events.instance.AddListener<EventPlayerAttacked>(PlayerAttackedListener);
            Events.instance.AddListener<EventPetAttacked>(PetAttackedListener);
        }

        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventPlayerAttacked>(PlayerAttackedListener);
            Events.instance.RemoveListener<EventPetAttacked>(PetAttackedListener);
        }

        private void PlayerAttackedListener(EventPlayerAttacked res)
        {
            PlayerAttacked();
        }
        private void PetAttackedListener(EventPetAttacked res)
        {
            PetAttacked();
        }

        private void PlayerAttacked()
        {
            ShowPanel(GetPlayerTemplate());
        }

        private void PetAttacked()
        {
            ShowPanel(GetPetTemplate());
        }

        private void ShowPanel(PanelPlayerAttackedImage panel)
        {
            // The integer Random.Range excludes its maximum, so each axis gets an offset from -100
            // to 99.
            panel.rect.anchoredPosition = new Vector2(Random.Range(-100, 100), Random.Range(-100, 100));
            panel.Show();
        }


        private PanelPlayerAttackedImage GetPlayerTemplate()
        {
            return GetTemplate(playerTemplate, listPlayerTemplate);
        }

        private PanelPlayerAttackedImage GetPetTemplate()
        {
            return GetTemplate(petTemplate, listPetTemplate);

        }

        private PanelPlayerAttackedImage GetTemplate(PanelPlayerAttackedImage template, List<PanelPlayerAttackedImage> list)
        {

            // The first inactive copy is reused, so it does not matter which copy finished fading.
            foreach (var item in list)
            {
                if (item.gameObject.activeSelf == false)
                {
                    return item;
                }
            }

            // The clone takes the template's position, parent and scale, so it appears in the same
            // layout as the template before ShowPanel offsets it.
            GameObject newObj = Instantiate(template.gameObject);
            newObj.transform.position = template.transform.position;
            newObj.transform.SetParent(template.transform.parent);
            newObj.transform.localScale = template.transform.localScale;

            var panel = newObj.GetComponent<PanelPlayerAttackedImage>();
            list.Add(panel);

            return panel;
        }


    }
}
