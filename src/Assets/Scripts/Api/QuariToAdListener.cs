/*
 * Fans banner events out to listeners. AddBannerCallback stores each listener in one shared static
 * list, and each event method calls the matching interface method on every stored listener in the
 * order they were added. Nothing removes a listener or blocks duplicates.
 */
using System.Collections.Generic;

namespace PelteTra.Unity.Common
{
    public static class QuariToAdListener
    {
        #region Banner
        public static List<IBannerAdListener> bannerList = new List<IBannerAdListener>();
        /// <summary>
        /// A listener added twice gets each event twice.
        /// </summary>
        public static void AddBannerCallback(IBannerAdListener listener)
        {
            bannerList.Add(listener);
        }
        public static void BannerLoaded()
        {
            bannerList.ForEach(x => x.onBannerLoaded());
        }
        public static void BannerFailedToLoad()
        {
            bannerList.ForEach(x => x.onBannerFailedToLoad());
        }
        public static void BannerShow()
        {
            bannerList.ForEach(x => x.onBannerShown());
        }
        public static void BannerClicked()
        {
            bannerList.ForEach(x => x.onBannerClicked());
        }
        public static void BannerClosed()
        {
            bannerList.ForEach(x => x.onBannerClosed());
        }
        #endregion
    }
}
