/*
 * Callbacks that QuariToAdListener calls on each registered listener, one for each banner event.
 */
namespace PelteTra.Unity.Common
{
    public interface IBannerAdListener
    {
        void onBannerLoaded();
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
        void onBannerClosed();
    }
}
