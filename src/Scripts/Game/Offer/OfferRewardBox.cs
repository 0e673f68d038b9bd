/*
 * Shows one reward's icon and amount. Start binds Amount to the Text as "x" plus the number, and
 * reloads the sprite from the icon folder whenever ImagePath changes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    public class OfferRewardBox : MonoBehaviour
    {
        public Image GoodImage;
        public Text GoodAmount;
        public StringReactiveProperty ImagePath = new StringReactiveProperty();
        public IntReactiveProperty Amount = new IntReactiveProperty();

        // Use this for initialization
        void Start()
        {
            Amount.SubscribeToText(GoodAmount, x => "x"+x.ToString());
            ImagePath.Subscribe(x => GoodImage.sprite = MyLoad.sprite("icon/"+ImagePath, false));
        }

    }
}
