/*
 * Create instantiates the prefab at an off-world spot and leaves it inactive. Show turns it on.
 * The static Shown map remembers which model each RawImage is showing, so Show first hides that
 * image's previous model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Shop
{
    // Модель дино для ячейки магазина: экземпляр префаба prefab/NPC_UI/{icon}Shop, который показывает RawImage ячейки.
    // Модели стоят в стороне от мира, каждая на своём месте по номеру.
    public class PetUIModel
    {
        private const float MODEL_SPACING = 20f;
        private static readonly Vector3 ModelsOrigin = new Vector3(0f, -1000f, 0f);
        private static readonly Dictionary<RawImage, PetUIModel> Shown = new Dictionary<RawImage, PetUIModel>();

        public ShopTemplate Template;
        public GameObject Model;

        public void Create(ShopTemplate template, GameObject prefab, int index)
        {
            Template = template;
            Model = Object.Instantiate(prefab);
            Model.name = template.name + "_UIModel";
            // Example: index 3 places the model at (60, -1000, 0), 20 units from its neighbours,
            // so models do not overlap.
            Model.transform.position = ModelsOrigin + Vector3.right * (index * MODEL_SPACING);
            Model.SetActive(false);
        }

        public void Show(RawImage image)
        {
            PetUIModel previous;
            if (Shown.TryGetValue(image, out previous) && previous != this && previous.Model != null)
            {
                previous.Model.SetActive(false);
            }
            Shown[image] = this;
            Model.SetActive(true);
            image.gameObject.SetActive(true);
        }
    }
}
