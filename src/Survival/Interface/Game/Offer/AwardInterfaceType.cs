/*
 * Nine award layouts, from Default to three first-purchase variants.
 */
namespace Survival.Interface.Game.Offer
{
    // Как показать награды оффера
    public enum AwardInterfaceType
    {
        Default,
        Retro_Rays,
        Base_Dino,
        ViewAdsBig,
        ViewAdsSmall,
        NoAds,
        FirstPurchase_01,
        FirstPurchase_02,
        FirstPurchase_03
    }
}
