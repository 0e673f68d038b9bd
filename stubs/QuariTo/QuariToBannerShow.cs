// Stand-in for the QuariTo plug-in's show request: the local ad-server stand-in registers the show and
// answers with its token.
using System;

namespace PelteTra.Unity.Api
{
    public class QuariToBannerShowRequestData
    {
        public bool success;
        public string token;
    }

    public static class QuariToBannerShow
    {
        public static void Show(BannerObject banner, Action<QuariToBannerShowRequestData> callback)
        {
            if (!banner.isInit || banner.data == null)
            {
                callback(new QuariToBannerShowRequestData());
                return;
            }
            QuariToServer.RegisterShow(banner.data, callback);
        }
    }
}
